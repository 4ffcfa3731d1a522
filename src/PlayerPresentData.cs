/// <summary>
/// Holds received present entries and turns them into AssetData. GetPresentListItemAssets makes two
/// passes: the first counts matches to size the array, the second fills it. So ids {5, 5} against
/// one item with RecieveId 5 yield two assets, and passing null returns every item.
/// </summary>
public class PlayerPresentData
{
	public PresentListItem[] presentListItems;

	public PresentRecieveResult[] presentResult;

	public PlayerPresentData()
	{
		presentListItems = new PresentListItem[0];
	}

	public AssetData[] GetPresentListItemAssets(int[] ids)
	{
		AssetData[] array = null;
		if (ids != null)
		{
			int num = 0;
			for (int i = 0; i < ids.Length; i++)
			{
				for (int j = 0; j < presentListItems.Length; j++)
				{
					if (ids[i] == presentListItems[j].RecieveId)
					{
						num++;
					}
				}
			}
			array = new AssetData[num];
			int num2 = 0;
			for (int k = 0; k < ids.Length; k++)
			{
				for (int l = 0; l < presentListItems.Length; l++)
				{
					if (ids[k] == presentListItems[l].RecieveId)
					{
						array[num2++] = new AssetData((AssetData.CATEGORY)presentListItems[l].AssetCategory, presentListItems[l].AssetValue, presentListItems[l].AssetNum);
					}
				}
			}
		}
		else
		{
			array = new AssetData[presentListItems.Length];
			for (int m = 0; m < presentListItems.Length; m++)
			{
				array[m] = new AssetData((AssetData.CATEGORY)presentListItems[m].AssetCategory, presentListItems[m].AssetValue, presentListItems[m].AssetNum);
			}
		}
		return array;
	}
}
