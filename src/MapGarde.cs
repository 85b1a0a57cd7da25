/*
 * A single map cell in the level list shows the map number or a boss icon, an empty-slot state, a
 * locked or unlocked background and a star count. It routes taps either to a selection callback or
 * to a locked tip. Create attaches the component to a cloned item and stores the template and
 * callback. InitShow builds the display and runs again whenever a template is assigned through
 * SetMapTemplate, so a reused cell can be pointed at different maps.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapGarde : MonoBehaviour
{
	private MapTemplate mMapTemplate;
	private ED_1Param<MapTemplate> mCallback;
	private Button mSelect;
	private StarControl mStarControl;
	private RectTransform mNow_level;
	private RectTransform mSomething;
	private RectTransform mNull;
	private Text mTx_level;
	private Image mSp_Boss;
	private Image mBg_Nogarde;
	private Image mBg_Garde;
	/// <summary>
	/// Grade read from GameArchives for the current template; -1 marks a locked map and selects
	/// LockMap as the tap handler.
	/// </summary>
	private int mGarde = -1;

	public bool SetIsNowMap
	{
		set
		{
			mNow_level.gameObject.SetActive(value);
		}
	}

	public MapTemplate SetMapTemplate
	{
		get
		{
			return this.mMapTemplate;
		}
		set
		{
			mMapTemplate = value;
			if (mMapTemplate != null)
			{
				this.InitShow();
			}
		}
	}

	/// <summary>
	/// When the object is already active, as in MapListPanel.InstantiateItem, Awake runs inside
	/// AddComponent before the template is stored here, so its InitShow returns early; the cell is
	/// filled later when a template is assigned through SetMapTemplate.
	/// </summary>
	public static MapGarde Create(MapTemplate temp, RectTransform model, ED_1Param<MapTemplate> callback)
	{
		MapGarde mapGarde = model.gameObject.AddComponent<MapGarde>();
		mapGarde.mMapTemplate = temp;
		mapGarde.mCallback = callback;
		return mapGarde;
	}

	private void Awake()
	{
		this.InitUI();
		this.InitShow();
	}

	private void InitUI()
	{
		mSomething = WJUtils.FindComponent<RectTransform>(base.gameObject, "something");
		mNull = WJUtils.FindComponent<RectTransform>(base.gameObject, "Null");
		mSelect = WJUtils.FindComponent<Button>(base.gameObject, "Select");
		mTx_level = WJUtils.FindComponent<Text>(base.gameObject, "tx_level");
		mBg_Nogarde = WJUtils.FindComponent<Image>(base.gameObject, "bg_nogarde");
		mBg_Garde = WJUtils.FindComponent<Image>(base.gameObject, "bg_garde");
		mSp_Boss = WJUtils.FindComponent<Image>(base.gameObject, "sp_boss");
		mStarControl = WJUtils.FindComponent<StarControl>(base.gameObject, "StarControl");
		mNow_level = WJUtils.FindComponent<RectTransform>(base.gameObject, "now_level");
	}

	private void InitShow()
	{
		if (this.mMapTemplate == null)
		{
			return;
		}
		this.mTx_level.text = this.mMapTemplate.MapIndex + string.Empty;
		// Old listeners are cleared first so a reused cell does not keep a handler from its
		// previous template alongside the new one.
		this.mSelect.onClick.RemoveAllListeners();
		this.mNull.gameObject.SetActive(this.mMapTemplate.IsNull);
		this.mSomething.gameObject.SetActive(!this.mMapTemplate.IsNull);
		this.mGarde = GameArchives.GetGarde(this.mMapTemplate.key, this.mMapTemplate.Sequence);
		this.mTx_level.gameObject.SetActive(!this.mMapTemplate.IsBossMap);
		this.mSp_Boss.gameObject.SetActive(this.mMapTemplate.IsBossMap);
		if (this.mGarde == -1)
		{
			this.mSelect.onClick.AddListener(this.LockMap);
			this.mBg_Nogarde.gameObject.SetActive(true);
			this.mBg_Garde.gameObject.SetActive(false);
		}
		else
		{
			this.mSelect.onClick.AddListener(this.SelectMap);
			this.mBg_Nogarde.gameObject.SetActive(false);
			this.mBg_Garde.gameObject.SetActive(true);
		}
		// A grade of 4 is shown as 3 stars; any other grade, including -1, is passed through
		// unchanged.
		this.mStarControl.SetStarCount((this.mGarde != 4) ? this.mGarde : (this.mGarde - 1));
	}

	private void SelectMap()
	{
		this.mCallback(this.mMapTemplate);
	}

	private void LockMap()
	{
		PopupTipsPanel.PopupTips(Common.GetString("@1004"));
	}

	public void CleaButtonEvent()
	{
		this.mSelect.onClick.RemoveAllListeners();
	}
}
