/*
 * Builds runtime buff objects for an item by reading up to five buff ids from its static data and
 * turning each id that resolves into a BuffBase chosen by its script name.
 */
using System.Collections.Generic;
using StaticData;

public class BuffTool
{
	
	public BuffTool()
	{
	}
	
	/// <summary>
	/// Walks slots 1 to 5 in order, so the list follows slot order. A slot is skipped when its id
	/// has no static entry or its script is unsupported, and an unknown item gives an empty list.
	/// </summary>
	public static List<BuffBase> GetBuffListByItemId(int itemId)
	{
		List<BuffBase> list = new List<BuffBase>();
		ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
		if (itemData != null)
		{
			for (int slot = 1; slot <= 5; slot++)
			{
				BuffStaticData buffStaticData = null;
				switch (slot)
				{
					case 1:
						buffStaticData = GlobalFunc.GetStaticDataById<BuffStaticData>(itemData.BuffId1);
						break;
					case 2:
						buffStaticData = GlobalFunc.GetStaticDataById<BuffStaticData>(itemData.BuffId2);
						break;
					case 3:
						buffStaticData = GlobalFunc.GetStaticDataById<BuffStaticData>(itemData.BuffId3);
						break;
					case 4:
						buffStaticData = GlobalFunc.GetStaticDataById<BuffStaticData>(itemData.BuffId4);
						break;
					case 5:
						buffStaticData = GlobalFunc.GetStaticDataById<BuffStaticData>(itemData.BuffId5);
						break;
				}
				if (buffStaticData != null)
				{
					BuffBase buff = GetBuffInstanceByData(buffStaticData);
					if (buff != null)
					{
						list.Add(buff);
					}
				}
			}
		}
		return list;
	}
	
	private static BuffBase GetBuffInstanceByData(BuffStaticData buffData)
	{
		// Only the BuffScriptAddEffect script is mapped, with Param1 used as the effect name; any
		// other script yields null, which the caller drops.
		switch (buffData.Script)
		{
			case "BuffScriptAddEffect":
				BuffAddEffect buffAddEffect = new BuffAddEffect();
				buffAddEffect.EffectName = buffData.Param1;
				return buffAddEffect;
		}
		return null;
	}
	
}
