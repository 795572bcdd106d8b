/*
 * Pairs a quest's info record with its template and assigns the quest a sort group. Template IDs
 * defined in EGuideQuestId go to NewPlayer; all others are grouped by the template's catalog, and
 * any unlisted catalog falls to Max. CompareTo orders by the group's enum value first and then by
 * template ID.
 */
using System;

public class QuestInfoTempalteBody : IComparable<QuestInfoTempalteBody>
{
    public QuestInfoTempalteBody(Protocols.QuestInfoBody info, Protocols.QuestTemplateBody template)
    {
        InfoBody = info;
        TemplateBody = template;
	if(Enum.IsDefined(typeof(EGuideQuestId), template.QuestTemplateId)) {
		SortType = EQuestSortType.NewPlayer;
		return;
	}
	switch((Protocols.QuestCatalogues)template.Catalog) {
	case Protocols.QuestCatalogues.MainLine:
		SortType = EQuestSortType.MainLine;
		break;
	case Protocols.QuestCatalogues.BranchLine:
		SortType = EQuestSortType.BranchLine;
		break;
	case Protocols.QuestCatalogues.Daily:
		SortType = EQuestSortType.Daily;
		break;
	case Protocols.QuestCatalogues.Guild:
		SortType = EQuestSortType.Guild;
		break;
	case Protocols.QuestCatalogues.Activity:
		SortType = EQuestSortType.Actividy;
		break;
	case Protocols.QuestCatalogues.Lover:
		SortType = EQuestSortType.Lover;
		break;
	default:
		SortType = EQuestSortType.Max;
		break;
	}
    }

    public Protocols.QuestInfoBody InfoBody{get;set;}
    public Protocols.QuestTemplateBody TemplateBody {get; set;}

    public EQuestSortType SortType { get; set; }

	public int CompareTo(QuestInfoTempalteBody other) {
		int result = 0;
		// Within a group, a template ID of 5 sorts before 9 (5 - 9 < 0); across groups, only the
		// EQuestSortType values decide.
		if(SortType == other.SortType) {
			result = TemplateBody.QuestTemplateId - other.TemplateBody.QuestTemplateId;
		} else {
			result = (int)SortType - (int)other.SortType;
		}
		return result;
	}
}
