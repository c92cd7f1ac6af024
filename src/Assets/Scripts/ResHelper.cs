/*
 * Scene singleton that loads assets from Resources, caches most of them per key, and instantiates
 * prefabs. It also attaches item and car pictures, along with grade frames, to NGUI widgets. Item
 * ids below ITEM_COIN_ID are looked up in GameConfig.SrcItemList, while ids at or above it are
 * coin items whose suffix is the id minus 10000. AddCarToUI, AddItemToUI and GetItemName all
 * follow this split, and the first two call AddItemGradeToUI for the frame. Self stays null until
 * the first instance runs Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResHelper : MonoBehaviour {
	
	private static ResHelper self = null;
	public static ResHelper Self{
		get{
			return self;
		}
	}

	void Awake() {
		// Only the first instance becomes Self, and later instances do not replace it.
		if (ResHelper.self == null) {
			ResHelper.self = this;
		}
	}
	
	/// <summary>
	/// Holds one instance of the mesh prefab that is kept in the scene. Each tile mesh is read from
	/// the child named after the tile value.
	/// </summary>
	private Transform mjMesh;
	private Dictionary<byte, Mesh> dicMeshes = new Dictionary<byte, Mesh>();
	private Dictionary<MjAni, AnimationClip> dicAniClip = new Dictionary<MjAni, AnimationClip>();
	private Dictionary<MjColor, Material> dicMjMat = new Dictionary<MjColor, Material>();
	private Dictionary<int, Object> dicFlgObj = new Dictionary<int, Object>();
	private Dictionary<string, List<AudioClip>> AllSound = new Dictionary<string, List<AudioClip>>();
	private Dictionary<string, Texture2D> dicHeadImg = new Dictionary<string, Texture2D>();
	private Dictionary<int, Object> dicCarObj = new Dictionary<int, Object>();
	
	public Mesh GetMjMesh(byte val) {
		if (mjMesh == null) {
			Object prefMj = Resources.Load ("mjPrefabs/mjMeshes");
			mjMesh = (Instantiate (prefMj) as GameObject).transform;
		}
		if (!dicMeshes.ContainsKey (val)) {
			// The child is found by the value's decimal text, so 17 looks up "17".
			dicMeshes.Add (val, mjMesh.Find (val.ToString ()).GetComponent<MeshFilter> ().mesh);
		}
		return dicMeshes [val];
	}
	
	public AnimationClip GetMjAni(MjAni val) {
		if (!dicAniClip.ContainsKey (val)) {
			// The result is cached even when the load returns null, so a missing clip is not
			// loaded again.
			dicAniClip.Add (val, Resources.Load ("Animations/" + val.ToString ()) as AnimationClip);
		}
		return dicAniClip [val];
	}
	
	public Material GetMjMaterial(MjColor col) {
		if (!dicMjMat.ContainsKey (col)) {
			dicMjMat.Add (col, Resources.Load ("mjMaterial/" + col.ToString ()) as Material);
		}
		return dicMjMat [col];
	}
	
	public GameObject GetMjFlg(int flg){
		if(!dicFlgObj.ContainsKey(flg)){
			// The cache holds the prefab, not an instance, so each call creates a new copy. A
			// missing prefab is cached as null, and every later call returns null.
			dicFlgObj.Add(flg,Resources.Load("mjPrefabs/flg"+flg));
		}
		if(dicFlgObj[flg]!=null){
			GameObject obj =Instantiate(dicFlgObj[flg])as GameObject;
			return obj;
		} else {
			return null;
		}
		
	}
	
	public GameObject GetEffect(EffectNameIndex idx){
		// Effects are not cached, so Resources.Load runs on every call.
		Object eff=Resources.Load("mjPrefabs/eff_"+idx);
		if(eff!=null){
			GameObject obj =Instantiate(eff)as GameObject;
			return obj;
		} else {
			return null;
		}
	}

	public T LoadUIFrm<T> (string name) where T : Component {
		Object pref = Resources.Load ("UIPrefabs/" + name);
		if (pref != null) {
			GameObject frm =Instantiate (pref) as GameObject;
			// Returns null when the prefab is missing. If the prefab lacks T, the instance stays
			// in the scene and null is returned.
			return frm.GetComponent<T> ();
		}
		return null;
	}

	public AudioClip LoadSound(string name){
		// Tries the plain name first. Otherwise it tries name_1 to name_3, stopping at the first
		// gap. Example: if "hu" is missing but "hu_1" and "hu_2" exist, two clips are cached and
		// one is picked at random each call. An empty list is cached too, and every later call
		// then returns null.
		if(!AllSound.ContainsKey(name)){
			List<AudioClip> clips =new List<AudioClip>();
			AudioClip sound =null;
			sound=Resources.Load("Sound/"+name) as AudioClip;
			if(sound!=null){
				clips.Add(sound);
			} else {
				for(int i=1;i<4;i++){
					sound=Resources.Load("Sound/"+name+"_"+i) as AudioClip;
					if(sound!=null){
						clips.Add(sound);
					} else {
						break;
					}
				}
			}
			AllSound.Add(name,clips);
		}
		int n=AllSound[name].Count;
		if(n==1){
			return AllSound[name][0];
		} else if(n>1){
			// The integer Range excludes its maximum, so the index runs from 0 to n-1.
			return AllSound[name][UnityEngine.Random.Range(0,n)];
		}
		return null;
	}
	
	public Texture2D GetHeadImg(string head) {
		if (!dicHeadImg.ContainsKey (head)) {
			dicHeadImg.Add (head, Resources.Load ("headImg/" + head) as Texture2D);
		}
		return dicHeadImg [head];
	}

	public GameObject GetCarObj(int car) {
		GameObject obj=null;
		if (!dicCarObj.ContainsKey (car)) {
			// Loads "Car/{id}_1". The instance comes back inactive, so the caller has to activate
			// it after placing it.
			dicCarObj.Add (car, Resources.Load (string.Format("Car/{0}_1",car)));
		}
		if (dicCarObj [car] != null) {
			obj = Instantiate (dicCarObj [car]) as GameObject;
			obj.SetActive(false);
		}
		return obj;
	}

	/// <summary>
	/// 把车牌加到一个UI上面
	/// </summary>
	/// <remarks>
	/// 需要调用GetCarObj生成(Instantiate)一个车牌。<br />
	/// GameObject car = ResHelper.Self.GetCarObj (id); <br />
	/// ResHelper.Self.AddCarToUI(id, car, obj.transform, 96, 128);
	/// </remarks>
	/// <returns>段位信息的Transform对象</returns>
	/// <param name="id">卡片的ID</param>
	/// <param name="obj">车牌obj，使用GetCarObj生成并传入的</param>
	/// <param name="parent">车牌将要挂靠到这个上面</param>
	/// <param name="width">车牌的宽</param>
	/// <param name="height">车牌的高</param>
	/// <param name="gradeWidth">段位信息width</param>
	/// <param name="gradeHeight">段位信息height</param>
	public Transform AddCarToUI(int id, GameObject obj, Transform parent, int width, int height, int gradeWidth, int gradeHeight) {
		if (obj == null) {
			return null;
		}
		Transform tran = obj.transform;
		// Resets position and scale under the new parent so the car sits at the parent's origin at
		// its authored size.
		tran.parent = parent;
		tran.localPosition = Vector3.zero;
		tran.localScale = new Vector3 (1f, 1f, 1f);

		// Only the first UITexture found in the children is resized.
		UITexture headTexture = tran.GetComponentInChildren<UITexture> ();
		headTexture.transform.localPosition = Vector3.zero;
		headTexture.width = width;
		headTexture.height = height;

		return AddItemGradeToUI (id, tran, gradeWidth, gradeHeight);
	}
	
	public Transform AddCarToUI(int id, GameObject obj, Transform parent, int width, int height) {
		return AddCarToUI (id, obj, parent, width, height, width, height);
	}

	public const int ITEM_COIN_ID = 10000;
	public const int ITEM_COIN_GRADE = 4;

	/// <summary>
	/// 把一个Item段位部件加到一个UI部件上
	/// </summary>
	/// <remarks>
	/// 通常由AddCarToUI调用
	/// </remarks>
	/// <returns>段位信息的Transform对象，可为空</returns>
	/// <param name="id">卡片的ID</param>
	/// <param name="parent">段位信息将要挂靠到这个上面</param>
	/// <param name="width">段位信息width</param>
	/// <param name="height">段位信息height</param>
	/// <param name="rotation">段位信息旋转角度</param>
	public Transform AddItemGradeToUI(int id, Transform parent, int width, int height, int rotation) {
		int grade = 0;
		// Card ids get their grade from item config. Coin ids always get grade 4.
		if (id < ITEM_COIN_ID) {
			ItemSrc src = GameConfig.SrcItemList.GetSrcItemById (id);
			grade =src.Grade;
		} else {
			grade = ITEM_COIN_GRADE;
		}
		Transform trGrade = null;
		// Grade 0 adds no frame, and the method returns null.
		if (grade > 0) {
			GameObject gradeObj = Instantiate (Resources.Load ("UIPrefabs/ShopItemGrade")) as GameObject;
			trGrade = gradeObj.transform;
			trGrade.parent = parent;
			UISprite sprite= gradeObj.GetComponent<UISprite>();
			trGrade.localPosition=Vector3.zero;
			trGrade.localScale = new Vector3 (1f, 1f, 1f);
			trGrade.localRotation = Quaternion.Euler (0, 0, rotation);
			// The frame sprite is chosen by grade, for example "jibiekuang_4".
			sprite.spriteName = "jibiekuang_" + grade;
			sprite.width = width;
			sprite.height = height;
		}
		return trGrade;
	}
	
	public Transform AddItemGradeToUI(int id, Transform parent, int width, int height) {
		return AddItemGradeToUI (id, parent, width, height, 0);
	}
	
	/// <summary>
	/// 把一个Item部件加到一个UI部件上
	/// </summary>
	/// <param name="itemid">卡片的ID</param>
	/// <param name="parentTexture">Item部件将要挂靠到这个上面，使用里面的纹理</param>
	/// <param name="width">Item部件width</param>
	/// <param name="hideGrade">是否隐藏段位信息</param>
	/// <param name="rotation">段位信息旋转角度</param>
	public void AddItemToUI(int itemid, UITexture parentTexture, int width, bool hideGrade, int rotation) {
		int itemId = itemid;
		string path = string.Empty;
		// Example paths: id 12 loads "img/item_12_1", and id 10003 loads "Libao/coin_3".
		if (itemid < ITEM_COIN_ID) {
			ItemSrc src = GameConfig.SrcItemList.GetSrcItemById (itemid);
			path = "img/item_" + itemId + "_1";
		} else {
			itemId = itemid - ITEM_COIN_ID;
			path = "Libao/coin_" + itemId;
		}
		Texture2D tex = Resources.Load (path) as Texture2D;
		parentTexture.mainTexture = tex;
		// Keeps the texture's aspect ratio at the given width. For example, width 100 with a
		// 200x300 texture gives height 150.
		parentTexture.height = (int)((1f) * width * tex.height / tex.width);
		parentTexture.width = width;

		// Removes children left by an earlier call, such as an old grade frame, before a new one
		// is added. Destroy takes effect at the end of the frame.
		foreach (Transform tr in parentTexture.transform) {
			GameObject obj = tr.gameObject;
			Destroy (obj);
		}

		if (!hideGrade) {
			Transform trGrade = Self.AddItemGradeToUI (itemid, parentTexture.transform, width, width, rotation);
			if (trGrade != null) {
				// Puts the frame one depth level below the texture so it draws behind it.
				trGrade.GetComponent<UISprite> ().depth = parentTexture.depth - 1;
			}
		}
	}
	
	public void AddItemToUI(int itemid, UITexture parentTexture, int width, bool hideGrade) {
		AddItemToUI (itemid, parentTexture, width, hideGrade, 0);
	}
	
	public void AddItemToUI(int itemid, UITexture parentTexture, int width) {
		AddItemToUI (itemid, parentTexture, width, false);
	}
	
	public string GetItemName(int itemid) {
		int itemId = itemid;
		string itemName = string.Empty;
		if (itemid < ITEM_COIN_ID) {
			ItemSrc src = GameConfig.SrcItemList.GetSrcItemById (itemid);
			itemName =src.SrcName;
		} else {
			itemId = itemid - ITEM_COIN_ID;
			// Coin names are indexed by the id minus 10000.
			itemName = ConstString.CoinName[itemId];
		}
		return itemName;
	}
	
	public GameObject AddBackCollider(Transform parent) {
		GameObject frm = Instantiate (Resources.Load("UIPrefabs/backCollider")) as GameObject;
		// Removing the prefab's UIPanel leaves the sprite to be drawn by a panel above it in the
		// hierarchy.
		Destroy (frm.transform.GetComponent<UIPanel>());
		frm.transform.parent = parent;
		frm.transform.localScale = Vector3.one;
		frm.transform.localPosition = Vector3.zero;
		UISprite collider = frm.transform.Find("backCollider").GetComponent<UISprite>();
		Vector3 parScale = parent.localScale;
		// Sizes the collider to the reference screen plus 5, divided by the parent's scale, so it
		// covers the screen after scaling. For example, a parent scale of 0.5 doubles the width.
		collider.width = (int)((UIFrmBase.normalScreenWidth+5) /parScale.x);
		collider.height = (int)((UIFrmBase.normalScreenHeight+5) / parScale.y);
		BoxCollider box = collider.GetComponent<BoxCollider> ();
		box.size = new Vector3 (collider.width, collider.height, 0f);
		// Depth 0 keeps the collider below the parent's other widgets.
		collider.depth = 0;
		return frm;
	}
}
