// Part of the game server's plain stand-in (see Program.cs): each role's mailbox (a new role finds the welcome mail in
// it), reading mails, taking their attachments and deleting them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    public class Mail
    {
        public long Id;
        public string Sender, Title, Contents;
        public DateTime SentTime = DateTime.Now;
        public int ValidSeconds;
        public bool Read, Drawn;
        /// <summary>The attachments in the game's reward format ("item id,count,seconds|resource id,amount|...").</summary>
        public string Items;
    }

    /// <summary>
    /// A role's mails, newest first. A new role's box holds the welcome mail (Data/Mail.json).
    /// </summary>
    public class Mailbox
    {
        public readonly List<Mail> Mails = new List<Mail>();
        private long m_NextId = 1;

        public Mailbox()
        {
            Add(MailHandlers.Welcome());
        }

        public void Add(Mail mail)
        {
            mail.Id = m_NextId++;
            Mails.Insert(0, mail);
        }
    }

    public static class MailHandlers
    {
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data", "Mail.json");

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.RoleLogin.Add(SendMails);
            Handlers.Map[ProtoID.CMD_MAIL_READMAIL_REQ] = ReadMail;
            Handlers.Map[ProtoID.CMD_MAIL_DRAWATTACHER_REQ] = DrawAttachers;
            Handlers.Map[ProtoID.CMD_MAIL_DELETEMAIL_REQ] = DeleteMails;
        }

        /// <summary>
        /// A new welcome mail, as the data file holds it.
        /// </summary>
        public static Mail Welcome()
        {
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(DataPath)))
            {
                return doc.RootElement.GetProperty("Welcome").Deserialize<Mail>(options);
            }
        }

        /// <summary>
        /// The items of a reward in the game's format for a role of the sex: an item's count and seconds, a
        /// resource's (currency's) amount.
        /// </summary>
        public static List<ItemAddInfo> Items(string male, string female, ESex sex)
        {
            List<ItemAddInfo> items = new List<ItemAddInfo>();
            foreach (GameItemBase item in RewardItem.CreateAndFill(male, female).GetRewardItems(sex) ?? new List<GameItemBase>())
            {
                GameNormalItem normal = item as GameNormalItem;
                GameResourceItem resource = item as GameResourceItem;
                items.Add(normal != null
                    ? new ItemAddInfo { itemId = normal.itemId, itemCount = normal.quantity, itemDuration = normal.duration }
                    : new ItemAddInfo { itemId = (int)resource.type, itemCount = resource.amount });
            }
            return items;
        }

        /// <summary>
        /// The role's mail list and its count of unread mails, once it has entered the world.
        /// </summary>
        private static void SendMails(Server server, Connection conn, World.Role role)
        {
            List<Mail> mails = role.Part<Mailbox>().Mails;
            conn.Send(new GetRoleMailListRsp { error = ErrorID.Success, mails = mails.Select(Brief).ToArray(), mailMaxCount = 100 });
            conn.Send(new MailListBriefInfoNtf { UnReadCount = mails.Count(m => !m.Read), TotalCount = mails.Count });
        }

        private static MailBriefBody Brief(Mail mail)
        {
            return new MailBriefBody
            {
                mailItemId = mail.Id, mailItemType = (byte)EMailBodyItemTypes.System, mailTitle = mail.Title, senderName = mail.Sender,
                sentTime = mail.SentTime, validDuration = mail.ValidSeconds, status = (byte)(mail.Read ? EMailBoxItemStatus.HasRead : EMailBoxItemStatus.UnRead),
                hasAttacher = !string.IsNullOrEmpty(mail.Items), IsDrawAttachedItems = mail.Drawn,
            };
        }

        private static Mail Find(World.Role role, long mailId)
        {
            return role == null ? null : role.Part<Mailbox>().Mails.FirstOrDefault(m => m.Id == mailId);
        }

        /// <summary>
        /// Marks the mail read and answers with its contents and attachments.
        /// </summary>
        private static void ReadMail(Server server, Connection conn, ProtoBody body)
        {
            Mail mail = Find(conn.Role, ((ReadMailReq)body).mailItemId);
            if (mail == null)
            {
                conn.Send(new ReadMailRsp { error = ErrorID.StateIsNotValid });
                return;
            }
            mail.Read = true;
            List<ItemAddInfo> items = Items(mail.Items, mail.Items, ESex.Male);
            MailAttacherBody attacher = new MailAttacherBody
            {
                gameItems = items.Where(i => !i.IsGameRes()).Select(i => new MailAttacherGameItemBody { gameItemId = i.itemId, amount = (short)i.itemCount, duration = i.itemDuration }).ToArray(),
                resources = items.Where(i => i.IsGameRes()).Select(i => new MailAttacherResourceBody { type = (byte)i.itemId, amount = i.itemCount }).ToArray(),
            };
            conn.Send(new ReadMailRsp
            {
                error = ErrorID.Success,
                mailItem = new MailItemBody { mailItemId = mail.Id, title = mail.Title, contents = mail.Contents, attacher = attacher, isAttachDrawn = mail.Drawn },
            });
        }

        /// <summary>
        /// Takes the attachments of the mails asked for into the role's items and currencies and marks them drawn. A
        /// mail with none left is passed over; one the role doesn't have is an error of the answer's map.
        /// </summary>
        private static void DrawAttachers(Server server, Connection conn, ProtoBody body)
        {
            DrawMailAttacherReq req = (DrawMailAttacherReq)body;
            DrawMailAttacherRsp rsp = new DrawMailAttacherRsp { error = ErrorID.Success, mailItemIdList = new List<long>() };
            List<ItemAddInfo> drawn = new List<ItemAddInfo>();
            foreach (long id in req.mailItemIdList ?? new List<long>())
            {
                Mail mail = Find(conn.Role, id);
                if (mail == null)
                {
                    rsp.errorMap = rsp.errorMap ?? new Dictionary<long, ErrorID>();
                    rsp.errorMap[id] = ErrorID.StateIsNotValid;
                    rsp.mailItemIdList.Add(id);
                }
                else if (!mail.Drawn && !string.IsNullOrEmpty(mail.Items))
                {
                    mail.Drawn = true;
                    drawn.AddRange(Items(mail.Items, mail.Items, ESex.Male));
                    rsp.mailItemIdList.Add(id);
                }
            }
            conn.Send(rsp);
            if (drawn.Count > 0)
            {
                ItemBagHandlers.Give(conn.Role, EItemActionSrc.Mail, drawn);
            }
        }

        /// <summary>
        /// Deletes the role's mails asked for; the answer names those deleted and the ones left.
        /// </summary>
        private static void DeleteMails(Server server, Connection conn, ProtoBody body)
        {
            DeleteMailReq req = (DeleteMailReq)body;
            if (conn.Role == null)
            {
                conn.Send(new DeleteMailRsp { error = ErrorID.StateIsNotValid });
                return;
            }
            List<Mail> mails = conn.Role.Part<Mailbox>().Mails;
            long[] deleted = (req.mailItemIds ?? new long[0]).Where(id => mails.RemoveAll(m => m.Id == id) > 0).ToArray();
            conn.Send(new DeleteMailRsp { error = ErrorID.Success, succeededMailItemIds = deleted, allMailItemIds = mails.Select(m => m.Id).ToArray() });
        }
    }
}
