/*
 * Renders one editable cell of the level grid and serialises it. A click copies the editor's
 * static selection (cube type, health, boss) into the cell and redraws it. LoadJson restores a
 * cell from saved data, and ToJson writes it back as a bare key/value fragment that EditRow wraps
 * in braces. Health is always stored before ChangeType runs, because ChangeType picks the tint
 * from the stored health.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
/// <summary>
/// 编辑item
/// </summary>
public class EditItem : MonoBehaviour
{
    public EditMapEditor.CubeType ItemType = EditMapEditor.CubeType.None;

	/// <summary>
	/// Found by child name in Awake, so they are only usable after Awake has run.
	/// </summary>
	Text mTx_Health;
	Image mSp_Icon;
	Image mSp_Select;
	Image mSp_Boss;

	/// <summary>
	/// Column position inside the row; EditRow creates cells 0 to 10 and matches saved items by
	/// this value.
	/// </summary>
	int mEndlongIndex = 0;
	int mhealth = 0;
	/// <summary>
	/// Set-only, so the stored value and the on-screen label always change together.
	/// </summary>
	int Health
	{
		set
		{
			this.mhealth = value;
			this.mTx_Health.text = this.mhealth + string.Empty;
		}
	}

    public BossTemplate mBossTemplate;

	/// <summary>
	/// The column index is assigned after AddComponent returns, so Awake cannot depend on it.
	/// </summary>
	public static EditItem Create(int Endlong,GameObject parent)
	{
		EditItem mEditItem = Common.InstantiateDump ("UI/Prefab/Edit/ModelItem", parent).AddComponent<EditItem> ();
		mEditItem.mEndlongIndex = Endlong;
		return mEditItem;
	}

	void Awake()
	{
		var mButton = WJUtils.FindComponent<Button> (gameObject, "Button");
		mButton.onClick.AddListener (OnClickChangesBtn);
		mTx_Health = WJUtils.FindComponent<Text> (gameObject,"tx_health");
		mSp_Icon = WJUtils.FindComponent<Image> (gameObject,"sp_Icon");
		mSp_Select = WJUtils.FindComponent<Image> (gameObject,"sp_select");
		mSp_Boss = WJUtils.FindComponent<Image> (gameObject,"sp_boss");
	}
	/// <summary>
	/// Takes whatever is currently selected in the editor, including a leftover boss template even
	/// when the chosen type is not Boss.
	/// </summary>
	void OnClickChangesBtn()
	{
        this.mBossTemplate = EditMapEditor.mSelect_Boss;
        this.Health = EditMapEditor.mSelect_Health;
		this.ChangeType (EditMapEditor.mSelect_CubeType);
	}


	/// <summary>
	/// Redraws the cell for a type using the current health, so callers must set Health first.
	/// </summary>
	private void ChangeType(EditMapEditor.CubeType type)
	{
		ItemType = type;
		// Health text and block icon show only for block shapes; the boss image shows only for
		// Boss, and None hides all three.
		this.mTx_Health.gameObject.SetActive (type != EditMapEditor.CubeType.None && type != EditMapEditor.CubeType.Boss);
		this.mSp_Icon.gameObject.SetActive (type != EditMapEditor.CubeType.None && type != EditMapEditor.CubeType.Boss);
		this.mSp_Boss.gameObject.SetActive (type != EditMapEditor.CubeType.None && type == EditMapEditor.CubeType.Boss);
		string sp = string.Empty;

		switch (type) {
		case EditMapEditor.CubeType.None:
			sp = "edit_none";
			break;
		case EditMapEditor.CubeType.Square:
			sp = "edit_square";
			break;
		case EditMapEditor.CubeType.Triangle_Upper_Left:
			sp = "edit_triangle_00";
			break;
		case EditMapEditor.CubeType.Triangle_Upper_Right:
			sp = "edit_triangle_01";
			break;
		case EditMapEditor.CubeType.Triangle_Lower_Left:
			sp = "edit_triangle_02";
			break;
		case EditMapEditor.CubeType.Triangle_Lower_Right:
			sp = "edit_triangle_03";
			break;
		case EditMapEditor.CubeType.Boss:
			break;
		default:
			break;
		}
        // For Boss, sp stays empty, but the icon is hidden in that case anyway.
        this.mSp_Icon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, sp);

        float color_r = 0;
        float color_g = 0;
        float color_b = 0;
        float color_a = 1;
        // The health bands are ≤20, 21–40, 41–70, 71–100, 101–130, 131–160, 161–200 and above 200.
        // The default selection of 99 falls in the 71–100 band and gives #F6A0BB.
        if (mhealth <= 20)
        {
            //#BEC3C7
            color_r = 0xBE*1f/0xff;
            color_g = 0xC3 * 1f / 0xff;
            color_b = 0xC7 * 1f / 0xff;
        }
        else if (mhealth > 20 && mhealth <= 40)
        {
            //#1BBC9B
            color_r = 0x1B * 1f / 0xff;
            color_g = 0xBC* 1f / 0xff;
            color_b = 0x9B * 1f / 0xff;
        }
        else if (mhealth > 40 && mhealth <= 70)
        {
            //#53C5E7
            color_r = 0x53 * 1f / 0xff;
            color_g = 0xC5 * 1f / 0xff;
            color_b = 0xE7 * 1f / 0xff;
        }
        else if (mhealth > 70 && mhealth <= 100)
        {
            //#F6A0BB
            color_r = 0xF6 * 1f / 0xff;
            color_g = 0xA0 * 1f / 0xff;
            color_b = 0xBB * 1f / 0xff;
        }
        else if (mhealth > 100 && mhealth <= 130)
        {
            //#F39C11
            color_r = 0xF3 * 1f / 0xff;
            color_g = 0x9C * 1f / 0xff;
            color_b = 0x11 * 1f / 0xff;
        }
        else if (mhealth > 130 && mhealth <= 160)
        {
            //#D25400
            color_r = 0xD2 * 1f / 0xff;
            color_g = 0x54 * 1f / 0xff;
            color_b = 0x00 * 1f / 0xff;
        }
        else if (mhealth > 160 && mhealth <= 200)
        {
            //#C1392B
            color_r = 0xC1 * 1f / 0xff;
            color_g = 0x39 * 1f / 0xff;
            color_b = 0x2B * 1f / 0xff;
        }
        else if (mhealth > 200)
        {
            //#8D44AD
            color_r = 0x8D * 1f / 0xff;
            color_g = 0x44 * 1f / 0xff;
            color_b = 0xAD * 1f / 0xff;
        }
        this.mSp_Icon.color = new Color(color_r, color_g, color_b, color_a);
        // The boss image uses the same band colour at half opacity.
        this.mSp_Boss.color = new Color(color_r, color_g, color_b, 0.5f);
    }

	public void LoadJson(JsonData json)
	{
		mEndlongIndex = int.Parse(Common.TryGetData(json,"endlong",string.Empty));
		Health = int.Parse(Common.TryGetData (json, "health", string.Empty));
        // The type is stored as its enum number, so "1" becomes Square and "6" becomes Boss.
        EditMapEditor.CubeType type = (EditMapEditor.CubeType)int.Parse(Common.TryGetData(json, "type", string.Empty));
		if (type == EditMapEditor.CubeType.Boss) {
			mBossTemplate = BossTemplate.Tem(Common.TryGetData(json, "boss", string.Empty));
		}
		ChangeType(type);
	}

	/// <summary>
	/// A None cell returns an empty string, which makes the row leave it out. Square, column 3,
	/// health 50 yields "endlong":"3","health":"50","type":"1" with no surrounding braces.
	/// </summary>
	public string ToJson() {
		string item_json = string.Empty;
		if (ItemType == EditMapEditor.CubeType.None) {
			return item_json;
		}
		item_json = "\"endlong\":" + "\"" + mEndlongIndex + "\",";
		item_json += "\"health\":" + "\"" + mhealth + "\",";
		if (this.ItemType == EditMapEditor.CubeType.Boss) {
			item_json += "\"boss\":\"" + mBossTemplate.key + "\",";
		}
		item_json += "\"type\":" + "\"" + (int)(ItemType) + "\"";
		return item_json;
	}
}
