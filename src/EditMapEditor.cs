/*
 * Drives the level editor screen: a scrollable list of rows, a cube and boss palette, and fields
 * for star thresholds and bullet count. The palette writes the static selection fields, and each
 * EditItem reads them on click. LoadJson builds EditRow objects from a saved file (or 20 blank
 * rows), and each row builds 11 EditItem cells. GetJson walks rows and cells in the other
 * direction to assemble the JSON that is saved, or handed to MapBuilder for a preview.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;
using UnityEngine.Events;

public class EditMapEditor : EffectWidget
{
    /// <summary>
    /// The numeric values are what the level JSON stores in each item's "type" field.
    /// </summary>
    public enum CubeType
    {
        None = 0,
        Square = 1,
        Triangle_Upper_Left = 2,
        Triangle_Upper_Right = 3,
        Triangle_Lower_Left = 4,
        Triangle_Lower_Right = 5,
        
        Boss = 6,
    }

    public MapTemplate mMapTemplate;
    /// <summary>
    /// Static, so the current palette selection is shared with every EditItem and outlasts a single
    /// editor instance.
    /// </summary>
    public static int mSelect_Health = 99;
    public static BossTemplate mSelect_Boss = null;
    public static EditMapEditor.CubeType mSelect_CubeType = EditMapEditor.CubeType.None;
	public ED_Void ED_OverEditMap;


	public string MapConfig = "Assets/Game/Resources/MapConfig/";
	public string MapBrief = string.Empty;
    /// <summary>
    /// Star thresholds and bullet count are written as plain numbers at the top level of the saved
    /// JSON.
    /// </summary>
    public int mStar_One = 99;
    public int mStar_Two = 99;
    public int mStar_Three = 99;
    public int mStar_Max = 99;
    public int mBulletCount = 50;

	List<BossTemplate> mlis_BossTemplate = new List<BossTemplate>();
    /// <summary>
    /// Rows keyed by row number; adding and removing rows assumes the keys run from 0 to Count-1
    /// without gaps.
    /// </summary>
    Dictionary<int, EditRow> mDic_EditRow = new Dictionary<int, EditRow>();

	RectTransform View_SetType;
	RectTransform View_SetBoss;
    Button Btn_Type;
    Button Btn_Boss;
    GameObject Obj_BossModelParent;
    GameObject Obj_BossModel;
    RectTransform mRect_Content;
	Image mSp_SelectType;
	InputField mInput_Health;
    InputField mInput_One;
    InputField mInput_Two;
    InputField mInput_Three;
    InputField mInput_Max;
    InputField mInput_Bullet;

    MapBuilder sMapBuilder;
	protected override void SuperOnAwake()
	{
		base.SuperOnAwake ();
		InitUI ();
	}

	/// <summary>
	/// mMapTemplate must be set before Start, since its key labels the screen and names the config
	/// file.
	/// </summary>
	protected override void SuperOnStart()
	{
		base.SuperOnStart ();

        WJUtils.FindComponent<Text>(gameObject, "tx_level").text = mMapTemplate.key;
        string json = ResourceManager.LoadFile(MapConfig, mMapTemplate.MapConfigName);
        // The palette is reset to None before the rows are built, so a stale selection is not
        // applied by an accidental click.
        OnClickSelectType(CubeType.None);
        //如果json是空的，则默认给20行
		LoadJson(json);
	}

	private void InitUI()
	{
		//选择方块

		mRect_Content = WJUtils.FindComponent<RectTransform> (gameObject, "Content");
		mSp_SelectType = WJUtils.FindComponent<Image> (gameObject, "sp_selecttype");
		Button btn_removerow = WJUtils.FindComponent<Button> (gameObject, "btn_removerow");
		btn_removerow.onClick.AddListener (OnClickAddRemoveRow);
		Button btn_addrow = WJUtils.FindComponent<Button> (gameObject, "btn_addrow");
		btn_addrow.onClick.AddListener (OnClickAddOneRow);
		Button btn_save = WJUtils.FindComponent<Button> (gameObject, "btn_save");
		btn_save.onClick.AddListener (OnClickSave);



		this.mInput_Health = WJUtils.FindComponent<InputField> (gameObject, "input_health");
		this.mInput_Health.onEndEdit.AddListener (OnInputHealth);
        // Feeding the current values through the input handlers fills each field's placeholder
        // with its starting value.
        this.OnInputHealth(mSelect_Health.ToString());


        this.mInput_Bullet = WJUtils.FindComponent<InputField>(gameObject, "input_bullet");
        this.mInput_Bullet.onEndEdit.AddListener(OnInputBullet);
        this.OnInputBullet(mBulletCount.ToString());



        this.mInput_One = WJUtils.FindComponent<InputField>(gameObject, "input_one");
        this.mInput_Two = WJUtils.FindComponent<InputField>(gameObject, "input_two");
        this.mInput_Three = WJUtils.FindComponent<InputField>(gameObject, "input_three");
        this.mInput_Max = WJUtils.FindComponent<InputField>(gameObject, "input_max");
        this.mInput_One.onEndEdit.AddListener(OnInputOne);
        this.mInput_Two.onEndEdit.AddListener(OnInputTwo);
        this.mInput_Three.onEndEdit.AddListener(OnInputThree);
        this.mInput_Max.onEndEdit.AddListener(OnInputMax);
        this.OnInputOne(mStar_One.ToString());
        this.OnInputTwo(mStar_Two.ToString());
        this.OnInputThree(mStar_Three.ToString());
        this.OnInputMax(mStar_Max.ToString());

        //方块选择
		WJUtils.FindComponent<Button>(gameObject, "Model_00").onClick.AddListener(()=>{OnClickSelectType(CubeType.None);});
        WJUtils.FindComponent<Button>(gameObject, "Model_01").onClick.AddListener(()=>{OnClickSelectType(CubeType.Square);});
        WJUtils.FindComponent<Button>(gameObject, "Model_02").onClick.AddListener(()=>{OnClickSelectType(CubeType.Triangle_Upper_Left);});
        WJUtils.FindComponent<Button>(gameObject, "Model_03").onClick.AddListener(()=>{OnClickSelectType(CubeType.Triangle_Upper_Right);});
        WJUtils.FindComponent<Button>(gameObject, "Model_04").onClick.AddListener(()=>{OnClickSelectType(CubeType.Triangle_Lower_Left);});
        WJUtils.FindComponent<Button>(gameObject, "Model_05").onClick.AddListener(()=>{OnClickSelectType(CubeType.Triangle_Lower_Right);});

		//两个按钮选择
		Btn_Type = WJUtils.FindComponent<Button>(gameObject, "Btn_Type");
		Btn_Boss = WJUtils.FindComponent<Button>(gameObject, "Btn_Boss");
        this.Btn_Type.onClick.AddListener(()=> { OnClickSelectView("Btn_Type"); });
        this.Btn_Boss.onClick.AddListener(()=> { OnClickSelectView("Btn_Boss"); });

        // 预览
        var btn_preview = WJUtils.FindComponent<Button>(gameObject, "btn_preview");
        btn_preview.onClick.AddListener(()=> { OnClickSelectView("Btn_Preview"); });

		//关闭按钮
		var btn_close = WJUtils.FindComponent<Button>(gameObject, "btn_close");
        btn_close.onClick.AddListener(()=> { OnClickSelectView("Btn_Close"); });

		//方块和boss选择
		View_SetType = WJUtils.FindComponent<RectTransform>(gameObject, "SetType");
		View_SetBoss = WJUtils.FindComponent<RectTransform>(gameObject, "SetBoss");
        this.View_SetBoss.gameObject.SetActive(false);
		//boss选择
		var boss_content = WJUtils.FindComponent<RectTransform>(gameObject, "BossContent");
		var modelselect = WJUtils.FindComponent<Button>(gameObject, "ModelSelect");
        // Labels each boss button that exists with its prefab name; a template without a matching
        // button is skipped.
        mlis_BossTemplate = BossTemplate.Lis();
        for (int i = 0; i < mlis_BossTemplate.Count; i++) {
            var btn = WJUtils.FindComponent<Button>(gameObject, "boss_" + mlis_BossTemplate[i].key);
            if (btn != null) {
                WJUtils.FindComponent<Text>(btn.gameObject, "bossname").text = mlis_BossTemplate[i].PrefabName;
            }
        }

        // Click handlers are wired only for keys 1001 to 1014; a key not found by
        // OnClickSelectBoss leaves the selection unchanged.
        WJUtils.FindComponent<Button>(gameObject, "boss_1001").onClick.AddListener(()=> { OnClickSelectBoss("1001"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1002").onClick.AddListener(()=> { OnClickSelectBoss("1002"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1003").onClick.AddListener(()=> { OnClickSelectBoss("1003"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1004").onClick.AddListener(()=> { OnClickSelectBoss("1004"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1005").onClick.AddListener(()=> { OnClickSelectBoss("1005"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1006").onClick.AddListener(()=> { OnClickSelectBoss("1006"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1007").onClick.AddListener(()=> { OnClickSelectBoss("1007"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1008").onClick.AddListener(()=> { OnClickSelectBoss("1008"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1009").onClick.AddListener(()=> { OnClickSelectBoss("1009"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1010").onClick.AddListener(()=> { OnClickSelectBoss("1010"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1011").onClick.AddListener(()=> { OnClickSelectBoss("1011"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1012").onClick.AddListener(()=> { OnClickSelectBoss("1012"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1013").onClick.AddListener(()=> { OnClickSelectBoss("1013"); });
        WJUtils.FindComponent<Button>(gameObject, "boss_1014").onClick.AddListener(()=> { OnClickSelectBoss("1014"); });
    }

    /// <summary>
    /// Dispatches the tab, close and preview buttons by a string tag.
    /// </summary>
    void OnClickSelectView(string p) {
        switch (p) {
            case "Btn_Type":
                WJUtils.FindComponent<RectTransform>(this.Btn_Type.gameObject, "sp_select").gameObject.SetActive(true);
                WJUtils.FindComponent<RectTransform>(this.Btn_Boss.gameObject, "sp_select").gameObject.SetActive(false);
                this.View_SetType.gameObject.SetActive(true);
                this.View_SetBoss.gameObject.SetActive(false);

                // Going back to the shape tab clears the selection to None, so clicking a cell
                // erases it until a shape is chosen.
                this.OnClickSelectType(CubeType.None);
                break;
            case "Btn_Boss":
                WJUtils.FindComponent<RectTransform>(this.Btn_Type.gameObject, "sp_select").gameObject.SetActive(false);
                WJUtils.FindComponent<RectTransform>(this.Btn_Boss.gameObject, "sp_select").gameObject.SetActive(true);
                this.View_SetType.gameObject.SetActive(false);
                this.View_SetBoss.gameObject.SetActive(true);
                // Selecting the boss tab makes clicks place bosses and re-shows the model of the
                // last chosen boss, if there is one.
                this.OnClickSelectType(CubeType.Boss);
                break;
            case "Btn_Close":
                // The screen only destroys itself when a close callback is registered.
                if (this.ED_OverEditMap != null) {
                    this.ED_OverEditMap();
                    this.DirectDestroy();
                }
                break;
            case "Btn_Preview":
                this.gameObject.SetActive(false);
                sMapBuilder = PanelManager.Create<MapBuilder>("UI/Prefab/MapBuilder", GameObject.Find("Canvas"),
                    render => {
                         render.IsEdit = true;
                         // The preview gets a snapshot of the current, unsaved grid, and its close
                         // event brings this screen back.
                         render.mEditJson = GetJson();
                         render.ED_Closepreview += OnClickClosePreview;
                    }, 
                    PanelManager.CloseType.CutScreen
                    );
                break;
        }
    }
    /// <summary>
    /// 选择方块
    /// </summary>
    /// <param name="type"></param>
    void OnClickSelectType(CubeType type)
    {
        // Changing the static field is enough to affect EditItem, because cells read it on each
        // click.
        mSelect_CubeType = type;

        // For Boss, the palette icon is left unchanged and the boss model preview is refreshed
        // instead.
        if (type == CubeType.Boss)
        {
            if (mSelect_Boss != null)
            {
                OnClickSelectBoss(mSelect_Boss.key);
            }
        }
        else {
            string Atlassp = "edit_none";
            switch (type)
            {
                case CubeType.None:
                    Atlassp = "edit_none";
                    break;
                case CubeType.Square:
                    Atlassp = "edit_square";
                    break;
                case CubeType.Triangle_Upper_Left:
                    Atlassp = "edit_triangle_00";
                    break;
                case CubeType.Triangle_Upper_Right:
                    Atlassp = "edit_triangle_01";
                    break;
                case CubeType.Triangle_Lower_Left:
                    Atlassp = "edit_triangle_02";
                    break;
                case CubeType.Triangle_Lower_Right:
                    Atlassp = "edit_triangle_03";
                    break;
                default:
                    break;
            }
            this.mSp_SelectType.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Atlassp);
        }
    }

    void OnClickClosePreview()
    {
        sMapBuilder.DirectDestroy();
        this.gameObject.SetActive(true);
    }
	void OnClickSelectBoss(string tempkey)
	{
		// An unknown key changes nothing: the selection and its model stay.
		BossTemplate temp = BossTemplate.Tem (tempkey);
		if (temp == null) {
			return;
		}
		mSelect_Boss = temp;
		if (this.Obj_BossModel != null) {
			GameObject.Destroy (this.Obj_BossModel);
		}
		this.Obj_BossModel = WJUtils.InstantiatePrefab ("Entities/Boss/Prefab/"+mSelect_Boss.PrefabName, Obj_BossModelParent);
	}
	/// <summary>
	/// Writes the same JSON that GetJson builds, replacing the level's config file.
	/// </summary>
	void OnClickSave()
	{
		ResourceManager.CreateFile (MapConfig, mMapTemplate.MapConfigName, GetJson());
	}
	/// <summary>
	/// The new key equals the current count, for example 20 when rows 0 to 19 exist. The row is
	/// moved to the top of the list.
	/// </summary>
	void OnClickAddOneRow()
	{
		EditRow mEditRow = EditRow.Create (this.mDic_EditRow.Count, this.mRect_Content.gameObject);
		this.mDic_EditRow.Add (this.mDic_EditRow.Count , mEditRow);
		var rowRect = mEditRow.GetComponent<RectTransform> ();
		rowRect.SetAsFirstSibling ();
	}
	void OnClickAddRemoveRow()
	{
		// Removes the highest-numbered row; with no rows left there is nothing to remove.
		if (this.mDic_EditRow.Count == 0) {
			return;
		}
		Destroy(this.mDic_EditRow [mDic_EditRow.Count-1].gameObject);
		this.mDic_EditRow.Remove (this.mDic_EditRow.Count-1);
	}


	/// <summary>
	/// This handler and the four below it share one pattern. A numeric value is stored, the field
	/// is cleared and the value is shown as the placeholder. Non-numeric text, including an empty
	/// string, leaves the stored value as it was.
	/// </summary>
	private void OnInputHealth(string arg0)
	{
		int num;
		if (int.TryParse (arg0, out num)) {
			mSelect_Health = num;															
			this.mInput_Health.text = string.Empty;
			this.mInput_Health.ForceLabelUpdate();
			WJUtils.FindComponent<Text>(this.mInput_Health.gameObject,"Placeholder").text = mSelect_Health+string.Empty;
		}
	}
	private void OnInputBullet(string arg0)
	{
		int num;
		if (int.TryParse (arg0, out num)) {
			this.mBulletCount = num;															
			this.mInput_Bullet.text = string.Empty;
			this.mInput_Bullet.ForceLabelUpdate();
			WJUtils.FindComponent<Text>(this.mInput_Bullet.gameObject,"Placeholder").text = mBulletCount+string.Empty;
		}
	}

    private void OnInputOne(string arg0)
    {
        int num;
        if (int.TryParse(arg0, out num))
        {
            this.mStar_One = num;
            this.mInput_One.text = string.Empty;
            this.mInput_One.ForceLabelUpdate();
            WJUtils.FindComponent<Text>(this.mInput_One.gameObject, "Placeholder").text = mStar_One + string.Empty;
        }
    }

    private void OnInputTwo(string arg0)
    {
        int num;
        if (int.TryParse(arg0, out num))
        {
            this.mStar_Two = num;
            this.mInput_Two.text = string.Empty;
            this.mInput_Two.ForceLabelUpdate();
            WJUtils.FindComponent<Text>(this.mInput_Two.gameObject, "Placeholder").text = mStar_Two + string.Empty;
        }
    }


    private void OnInputThree(string arg0)
    {
        int num;
        if (int.TryParse(arg0, out num))
        {
            this.mStar_Three = num;
            this.mInput_Three.text = string.Empty;
            this.mInput_Three.ForceLabelUpdate();
            WJUtils.FindComponent<Text>(this.mInput_Three.gameObject, "Placeholder").text = mStar_Three + string.Empty;
        }
    }

    private void OnInputMax(string arg0)
    {
        int num;
        if (int.TryParse(arg0, out num))
        {
            this.mStar_Max = num;
            this.mInput_Max.text = string.Empty;
            this.mInput_Max.ForceLabelUpdate();
            WJUtils.FindComponent<Text>(this.mInput_Max.gameObject, "Placeholder").text = mStar_Max + string.Empty;
        }
    }
    /// <summary>
    /// 加载关卡JSON数据
    /// </summary>
    public void LoadJson(string json)
	{
		// A saved file is expected to look like {"root":[{"row":"n","data":[...]},
		// ...],"star_one":..,"bullet":..}.
		if (json != string.Empty && json != null) {
			JsonData root = JsonMapper.ToObject (json)["root"];
            // Finds the highest saved row number, so rows 0 to that number all exist, including
            // ones that have no saved cells.
            int rowMax = 0;
			foreach (JsonData row in root) {
                int rowNum = int.Parse(row["row"].ToString());
                if(rowMax < rowNum)
                {
                    rowMax = rowNum;
                }
			}
            // Rows are created from the highest index down to 0. With rowMax 5, rows 5, 4, 3, 2, 1
            // and 0 are made, and then only the saved ones are filled in.
            for(int i = rowMax;i>=0;i--)
            {
                EditRow mEditRow;
                mEditRow = EditRow.Create(i, this.mRect_Content.gameObject);
                this.mDic_EditRow.Add(i, mEditRow);
            }
			foreach (JsonData row in root) {
                int rowNum = int.Parse(row["row"].ToString());
				if (mDic_EditRow.ContainsKey(rowNum)) {
					mDic_EditRow [rowNum].LoadJson (row);
				}
			}
			JsonData data = JsonMapper.ToObject (json);

            // A missing key gives an empty string here, which the handler's TryParse rejects, so
            // the default value stays.
            this.OnInputOne(Common.TryGetData(data, "star_one", string.Empty));
            this.OnInputTwo(Common.TryGetData(data, "star_two", string.Empty));
            this.OnInputThree(Common.TryGetData(data, "star_three", string.Empty));
            this.OnInputMax(Common.TryGetData(data, "star_max", string.Empty));
            this.OnInputBullet(Common.TryGetData(data, "bullet", string.Empty));
		}else
        {
            //通常有20行
            for (int i = 19; i >= 0; i--)
            {
                EditRow mEditRow;
                mEditRow = EditRow.Create(i, this.mRect_Content.gameObject);
                this.mDic_EditRow.Add(i, mEditRow);
            }
        }
	}

	/// <summary>
	/// Rows that have no placed cells contribute nothing. Saving a grid whose only content is in
	/// row 5 therefore stores one row, and reloading it rebuilds only rows 0 to 5.
	/// </summary>
	public string GetJson()
	{
		string json = string.Empty;
		foreach (EditRow mEditRow in mDic_EditRow.Values) {
			if (mEditRow.GetRowJson () != string.Empty) {
				json += "{" + mEditRow.GetRowJson () + "},";
			}
		}

		// Drops the comma after the last row, so the array is valid JSON; an empty grid gives
		// "root":[].
		if (json.Length > 0 && json [json.Length - 1] == ',') {
			json = json.Remove (json.Length - 1);
		}

		json = "\"root\":[%content%],".Replace("%content%",json);

        json = json + "\"star_one\":"+this.mStar_One + "," ;
        json = json + "\"star_two\":" + this.mStar_Two + ",";
        json = json + "\"star_three\":" + this.mStar_Three + ",";
        json = json + "\"star_max\":" + this.mStar_Max + ",";
        // The last field gets no trailing comma before the closing brace is added.
        json = json + "\"bullet\":" + this.mBulletCount + "";
        json = "{" + json + "}";
        Debug.Log(json);
		return json;
	}
}
/// <summary>
/// One grid row: a fixed set of 11 EditItem cells, keyed by column index, plus the row's number
/// label.
/// </summary>
public class EditRow : MonoBehaviour
{
	public int mRow_Num = 0;

	Dictionary<int,EditItem> mDic_EditItem = new Dictionary<int, EditItem>();

	/// <summary>
	/// The row number is assigned after AddComponent returns, so the label is written in Start
	/// rather than Awake.
	/// </summary>
	public static EditRow Create(int row_index,GameObject parent)
	{
		EditRow mEditRow = Common.InstantiateDump ("UI/Prefab/Edit/ModelRow", parent).AddComponent<EditRow>();
		mEditRow.mRow_Num = row_index;
		return mEditRow;
	}
	void Awake ()
	{
		var row = WJUtils.FindComponent<RectTransform> (gameObject, "row_lis");
		// Always 11 columns, indexed 0 to 10; saved items with any other endlong are ignored on
		// load.
		for (int i = 0; i < 11; i++) {
			EditItem mEditItem = EditItem.Create (i,row.gameObject);
			mDic_EditItem.Add (i,mEditItem);
		}
	}

	/// <summary>
	/// Start runs after LoadJson has been called on a newly created row, so the label shows the
	/// loaded row number.
	/// </summary>
	void Start ()
    {
		WJUtils.FindComponent<Text> (this.gameObject, "row_num").text = mRow_Num+string.Empty;
	}

	/// <summary>
	/// Replaces the row number with the saved one and then loads each saved item into the cell with
	/// the same column index.
	/// </summary>
	public void LoadJson(JsonData json)
	{
		mRow_Num = int.Parse(Common.TryGetData(json,"row",string.Empty));
		JsonData data = json["data"];
		foreach (JsonData item in data) {
			int tempEndLong = int.Parse (item ["endlong"].ToString ());
			if (mDic_EditItem.ContainsKey (tempEndLong)) {
				mDic_EditItem [tempEndLong].LoadJson (item);
			}
		}
		Debug.Log (data);
	}

	/// <summary>
	/// Returns an empty string when every cell is None, so the caller leaves out the whole row.
	/// </summary>
	public string GetRowJson()
	{
		string json = string.Empty;
		json = "\"row\":\"" + mRow_Num + "\",";
        string item_json = string.Empty;
        foreach(EditItem item in mDic_EditItem.Values)
        {
            // Unity's object truth test also skips cells whose GameObject has been destroyed.
            if (item && item.ToJson() != string.Empty)
            {
                item_json += "{" + item.ToJson() + "},";
            }
        }

        if(item_json == string.Empty)
        {
            return string.Empty;
        }
        if( item_json [item_json.Length - 1] == ',')
        {
            item_json = item_json.Remove(item_json.Length - 1);
        }
       
        // The row fragment has no outer braces; GetJson adds them around each row.
        json += "\"data\":[%content%]".Replace("%content%", item_json);
        return json;
	}
}
