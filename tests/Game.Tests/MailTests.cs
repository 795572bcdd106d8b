/*
 * Exercises the mail window and the world's compensation button through clicks. Each result is
 * checked on the server's role (Mailbox, Long, ItemBagHandlers.Count) and on the client
 * (MailLogic, ItemBagLogic, the player's attribute data). OpenMail is the shared entry point; it
 * waits for the mail icon, so it only succeeds while the role has an unread mail. One test points
 * the static MailHandlers.DataPath at a temporary file to change the welcome mail, then restores
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Protocols;
using UnityEngine;
using Xunit;
using static GameDriver;

/// <summary>
/// Mail and compensation through the game's own code: the welcome mail a new role finds is read and
/// its attachments taken; draw-all and delete need a checked mail; a compensation is claimed from
/// the world window.
/// </summary>
[Collection("ClientNet")]
public class MailTests
{
    private const string Group = "UI_Mail/m_MailElemGroup/";
    /// <summary>
    /// Path of the mail row the tests click; its check box lies under it as Row + "/m_CheckBox".
    /// </summary>
    private const string Row = Group + "m_Layout/MailElement1";

    private static void OpenMail()
    {
        // The icon is present only while a mail is unread, as the later asserts of its absence
        // show, so this wait fails once the role's mail has been read.
        FramesUntil(() => ScreenConsole.Find("UI_World/m_TopRightUI/m_MailObj") != null, "the mail entry shows the unread mail");
        Click("UI_World/m_TopRightUI/m_MailObj");
        FramesUntil(() => Showing(EWndID.UI_Mail), "the mail window");
    }

    [Fact]
    public void WelcomeMailIsReadAndItsAttachmentsTaken()
    {
        Serve(server =>
        {
            EnterWorld("mail1");
            World.Role role = server.World.Roles.Values.Single();
            OpenMail();

            Click(Row);
            FramesUntil(() => ScreenShows("Here are a gift box"), "the welcome mail's contents");
            Assert.True(ScreenShows("X1000"), "the gold among the attachments");
            Click("UI_Mail/m_DetailView/m_DrawBtnObj");
            // Drawing is checked on both sides: the client's gold reaches 1000, and three of item
            // 200001 sit in both the client's and the server's bag. The server's CurrencyG is
            // 1000, and the draw button is gone from the detail view.
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG == 1000, "the gold arrives");
            Assert.Equal(3, ItemBagLogic.Instance.GetItemCount(200001));
            Assert.Equal(3, ItemBagHandlers.Count(role, 200001));
            Assert.Equal(1000, role.Long("CurrencyG"));
            Assert.Null(ScreenConsole.Find("UI_Mail/m_DetailView/m_DrawBtnObj"));

            Click("UI_Mail/m_CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "back in the world");
            // Reading the only mail leaves nothing unread, so the world's mail icon disappears.
            Assert.Null(ScreenConsole.Find("UI_World/m_TopRightUI/m_MailObj"));
        });
    }

    [Fact]
    public void DrawAllAndDeleteNeedACheckedMail()
    {
        Serve(server =>
        {
            EnterWorld("mail2");
            World.Role role = server.World.Roles.Values.Single();
            List<ProtoBody> draws = Record(ProtoID.CMD_MAIL_DRAWATTACHER_REQ);
            List<ProtoBody> deletes = Record(ProtoID.CMD_MAIL_DELETEMAIL_REQ);
            OpenMail();

            foreach (string button in new[] { "m_DrawAllBtn", "m_DeleteBtn" })
            {
                Click(Group + button);
                Assert.True(ScreenShows(SystemTips.GetTipsContent("Mail_MustSelectOneMail")), button);
                // Each tip is dismissed with its OK button before the next button is tried.
                Click("UI_Common/m_TipBox/m_OkButton");
            }
            Assert.Empty(draws);
            Assert.Empty(deletes);

            Click(Row + "/m_CheckBox");
            Click(Group + "m_DrawAllBtn");
            long mail = role.Part<Mailbox>().Mails.Single().Id;
            // The wait needs both sides: the server marks the mail drawn, and the client no longer
            // lists attachments for its id. The second draw-all then meets the no-attachments tip,
            // and draws still holds one request, so that second press sent nothing.
            FramesUntil(() => role.Part<Mailbox>().Mails.Single().Drawn && !MailLogic.Instance.HasAttachersToDraw(mail), "draw-all takes the checked mail's attachments");
            Click(Group + "m_DrawAllBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Mail_NoAttachersToDraw")), "the bubble says nothing is left to take");
            Assert.Single(draws);

            Click(Group + "m_DeleteBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Mail_DeleteMailConfirmTip")));
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => ScreenShows("No mail"), "the empty view");
            Assert.Empty(role.Part<Mailbox>().Mails);
        });
    }

    [Fact]
    public void CompensationIsClaimedFromTheWorldWindow()
    {
        Serve(server =>
        {
            EnterWorld("mail3");
            World.Role role = server.World.Roles.Values.Single();
            // The gems are read before the claim so the later check is relative: it waits for
            // exactly 100 more on the client.
            long gems = role.Long("CurrencyM");
            FramesUntil(() => ScreenConsole.Find("UI_World/m_BtnCompensate") != null, "the compensation button");
            Assert.True(ScreenShows("X1"));

            Click("UI_World/m_BtnCompensate");
            FramesUntil(() => ScreenShows("Sorry for the long maintenance"), "the compensation's description");
            Click("UI_World/m_CompensateUIAttachPoint/m_PreCompensateUI(Clone)/m_ReceiveBtn");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM == gems + 100, "the gems arrive");
            Assert.Equal(5, ItemBagHandlers.Count(role, 200002));
            Assert.Equal(5, ItemBagLogic.Instance.GetItemCount(200002));
            FramesUntil(() => ScreenConsole.Find("UI_World/m_BtnCompensate") == null, "the claimed compensation's button hides");
        });
    }

    [Fact]
    public void ReadMailWithoutAttachmentsLeavesNothingPending()
    {
        string data = MailHandlers.DataPath;
        // A unique temporary file (Guid format "N" gives 32 hex digits without hyphens) holds a
        // welcome mail with no attachments. The finally block restores the static DataPath and
        // deletes the file even when the test fails.
        string notice = Path.Combine(Path.GetTempPath(), "mail-notice-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(notice, "{ \"Welcome\": { \"Sender\": \"Dance Club\", \"Title\": \"Notice\", \"Contents\": \"The floor opens at nine.\" } }");
        MailHandlers.DataPath = notice;
        try
        {
            Serve(server =>
            {
                EnterWorld("mail4");
                OpenMail();
                Click(Row);
                FramesUntil(() => ScreenShows("The floor opens at nine."), "the notice's contents");
                Click("UI_Mail/m_CloseBtn");
                FramesUntil(() => Showing(EWndID.UI_World), "back in the world");
                Assert.Null(ScreenConsole.Find("UI_World/m_TopRightUI/m_MailObj"));
            });
        }
        finally
        {
            MailHandlers.DataPath = data;
            File.Delete(notice);
        }
    }
}
