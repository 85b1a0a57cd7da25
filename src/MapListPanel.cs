/*
 * Map selection screen that lists every non-empty map template in a recycled scroll list, lets the
 * player pick an unlocked boss, and returns home or starts a chosen map. SuperOnAwake builds the
 * list, with InstantiateItem creating MapGarde cells keyed by model index and UpdateItemInfo
 * repointing them at data. It also clones one button per boss. SuperOnStart finds the saved home
 * map, and ContentToMaxMap tweens the content toward it. Both exits destroy the sMapBuilder handed
 * in by the opener before creating the next panel, so it must be set first.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapListPanel : EffectWidget
{
	public MapBuilder sMapBuilder;
	/// <summary>
	/// Cells by model index, filled by InstantiateItem and read by UpdateItemInfo; a repeated model
	/// index would make Add throw.
	/// </summary>
	private Dictionary<int, MapGarde> mDic_MapGarde = new Dictionary<int, MapGarde>();
	private List<BossTemplate> lis_BossTemplate = new List<BossTemplate>();
	/// <summary>
	/// Scale given to the selected boss's button; every other boss button is reset to 1.
	/// </summary>
	private float mScale = 1.4f;
	private List<MapTemplate> lis_MapTemplate = new List<MapTemplate>();
	private List<RectTransform> lis_BossButton = new List<RectTransform>();
	private ScrollRect mScrollRect;
	private ListScrollRect mListView;
	private RectTransform mContent;
	private RectTransform mGardeModel;
	private RectTransform mGroupTitle;
	private int mMapGardeDataIndex;
	private int mGroupItemCount;
	private bool mIsSettingOpened;

	protected override void SuperOnAwake()
	{
		base.SuperOnAwake();
		this.InitUI();
		this.InitBoss();
	}

	protected override void SuperOnStart()
	{
		base.SuperOnStart();
		this.mMapGardeDataIndex = this.lis_MapTemplate.FindIndex((MapTemplate temp) => temp.key == GameArchives.HomeMapTemplate.key);
		this.ContentToMaxMap();
	}

	private void InitUI()
	{
		RectTransform spTop = WJUtils.FindComponent<RectTransform>(base.gameObject, "sp_top");
		StarPanel.Create(spTop.gameObject);
		this.mScrollRect = WJUtils.FindComponent<ScrollRect>(base.gameObject, "Scroll View");
		this.mListView = WJUtils.FindComponent<ListScrollRect>(base.gameObject, "Content");
		this.mContent = WJUtils.FindComponent<RectTransform>(base.gameObject, "Content");
		this.mGroupTitle = WJUtils.FindComponent<RectTransform>(base.gameObject, "GroupTitle");
		this.mGardeModel = WJUtils.FindComponent<RectTransform>(base.gameObject, "GardeModel");
		this.lis_MapTemplate = MapTemplate.Lis();
		// Empty placeholder templates are removed here, so every data index used below refers to
		// this filtered list rather than to the order of MapTemplate.Lis().
		this.lis_MapTemplate.RemoveAll((MapTemplate temp) => temp.IsNull);
		this.mListView.ED_UpdateItem += this.UpdateItemInfo;
		this.mListView.ListViewTranCount(this.lis_MapTemplate.Count, this.InstantiateItem, 0, null);
	}

	private void InitBoss()
	{
		WJUtils.FindComponent<Button>(base.gameObject, "btn_home").onClick.AddListener(this.BackHome);
		RectTransform modelBoss = WJUtils.FindComponent<RectTransform>(base.gameObject, "modelBoss");
		lis_BossTemplate = BossTemplate.Lis();
		for (int i = 0; i < lis_BossTemplate.Count; i++)
		{
			// Each clone is named after its boss key, which SelectBoss later matches to decide
			// which button to enlarge.
			RectTransform bossButton = UnityEngine.Object.Instantiate(modelBoss, modelBoss.transform.parent);
			bossButton.gameObject.SetActive(true);
			bossButton.name = lis_BossTemplate[i].key;
			Image image = WJUtils.FindComponent<Image>(bossButton.gameObject, "Image");
			if (GameArchives.IsUnLockBoss(lis_BossTemplate[i].key))
			{
				image.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, lis_BossTemplate[i].IconName);
				if (GameArchives.SelectBossTempKey == lis_BossTemplate[i].key)
				{
					// The selected boss's button is enlarged by mScale (1.4), as in SelectBoss.
					bossButton.transform.localScale = Vector3.one * mScale;
				}
				else
				{
					bossButton.transform.localScale = Vector3.one;
				}
			}
			else
			{
				image.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, lis_BossTemplate[i].NoIconName);
			}
			// The key is copied into a variable declared inside the loop body so each listener
			// captures its own value; capturing i would leave every closure reading the final loop
			// count.
			string bossKey = lis_BossTemplate[i].key;
			bossButton.GetComponent<Button>().onClick.AddListener(() => SelectBoss(bossKey));
			lis_BossButton.Add(bossButton);
		}
	}

	private void ContentToMaxMap()
	{
		// maxY is the furthest the content can scroll: content height minus viewport height.
		float maxY = mContent.rect.height - mScrollRect.GetComponent<RectTransform>().rect.height;
		float targetY = this.mListView.GetAnchoredPositionByDataIndex(this.mMapGardeDataIndex).y;
		// The target is clamped to maxY, and the start lies one viewport height short of it but
		// not below 0. Example: content 3000, viewport 1000, content at 0 and item at y -2500
		// gives target 2500, clamped to 2000, so the start is 1000 and the tween scrolls from 1000
		// to 2000.
		targetY = ((this.mContent.anchoredPosition.y - targetY <= maxY) ? (this.mContent.anchoredPosition.y - targetY) : maxY);
		float startY = (targetY - this.mScrollRect.GetComponent<RectTransform>().rect.height >= 0f) ? (targetY - this.mScrollRect.GetComponent<RectTransform>().rect.height) : 0f;
		this.mContent.anchoredPosition = new Vector2(this.mContent.anchoredPosition.x, startY);
		DOTween.To(() => this.mContent.anchoredPosition.y, delegate(float a)
		{
			this.mContent.anchoredPosition = new Vector2(this.mContent.anchoredPosition.x, a);
		}, targetY, 1f).SetEase(Ease.InOutCubic).OnComplete(delegate
		{
			// Visible cells are refreshed only after the one-second tween ends.
			this.mListView.UpdateShow();
		});
	}

	private Transform InstantiateItem(int modelIndex, int dataIndex)
	{
		MapTemplate temp = null;
		try
		{
			// If dataIndex is past the filtered list, temp stays null and the MapGarde shows
			// nothing until UpdateItemInfo assigns a template.
			temp = this.lis_MapTemplate[dataIndex];
		}
		catch (Exception)
		{
		}
		RectTransform mapGardeModel = UnityEngine.Object.Instantiate(this.mGardeModel, this.mListView.transform);
		mapGardeModel.gameObject.SetActive(true);
		MapGarde mapGarde = MapGarde.Create(temp, mapGardeModel, this.SelectMap);
		mapGarde.name = modelIndex + string.Empty;
		this.mDic_MapGarde.Add(modelIndex, mapGarde);
		return mapGarde.transform;
	}

	private Transform InstantiateGroup(int dataIndex)
	{
		RectTransform groupModel = UnityEngine.Object.Instantiate(this.mGroupTitle);
		Common.SetString(groupModel.gameObject, "lb_title", "@1009", new object[]
		{
			this.lis_MapTemplate[dataIndex * this.mGroupItemCount].MapIndex.ToString() + "-" + this.lis_MapTemplate[(dataIndex + 1) * this.mGroupItemCount - 1].MapIndex.ToString()
		});
		return groupModel.transform;
	}

	private void UpdateItemInfo(int modelIndex, int dataIndex)
	{
		// Skips model indices that have no cell and data indices beyond the filtered list.
		if (this.mDic_MapGarde.ContainsKey(modelIndex) && this.lis_MapTemplate.Count > dataIndex)
		{
			this.mDic_MapGarde[modelIndex].SetMapTemplate = this.lis_MapTemplate[dataIndex];
		}
	}

	private void BackHome()
	{
		base.BlankCutScreenDestroy(() => {
			sMapBuilder.DirectDestroy();
			PanelManager.Create<HomePanel>("UI/Prefab/HomePanel", GameObject.Find("Canvas"), null, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine, null, 0f);
		}, 0.9f, Ease.Linear, 0f);
	}

	private void SelectMap(MapTemplate temp)
	{
		base.BlankCutScreenDestroy(() => {
			sMapBuilder.DirectDestroy();
			PanelManager.Create<MapBuilder>("UI/Prefab/MapBuilder", GameObject.Find("Canvas"), delegate(MapBuilder render)
			{
				render.StartGameType = 2;
				render.mMapTemplate = temp;
			}, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine, null, 0f);
		}, 0.9f, Ease.Linear, 0f);
	}

	private void SelectBoss(string tempKey)
	{
		// Reselecting the current boss does nothing; a locked boss only shows a tip and leaves the
		// saved choice unchanged.
		if (GameArchives.SelectBossTempKey != tempKey)
		{
			if (GameArchives.IsUnLockBoss(tempKey))
			{
				GameArchives.SetSelectBoss(tempKey);
				for (int i = 0; i < this.lis_BossButton.Count; i++)
				{
					if (this.lis_BossButton[i].name == tempKey)
					{
						this.lis_BossButton[i].transform.localScale = Vector3.one * this.mScale;
					}
					else
					{
						this.lis_BossButton[i].transform.localScale = Vector3.one;
					}
				}
			}
			else
			{
				PopupTipsPanel.PopupTips("未解锁");
			}
		}
	}
}
