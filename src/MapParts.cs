/*
 * Builds one map page and animates clouds over it. Init loads the page image and registers this
 * component in the controller's page dictionary. It then places icons for the page's symbols up to
 * the quest's symbol, with dotted routes between them, and replaces any earlier clouds.
 * CreateClouds fills three depth layers with randomly spaced clouds, and Update scrolls them left,
 * respawning each one at the right once it leaves the left. screenSize is shared by the spawn and
 * wrap math, so Init must set it before CreateClouds runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapParts : MonoBehaviour
{
	private class CloudObject
	{
		public RectTransform RectTransform;

		public GameObject GameObject;

		public Image Image;

		public Vector2 Size;

		public float Scale;

		public float Velocity;

		public float MinVelocity;

		public float MaxVelocity;
	}

	[SerializeField]
	public Image MapGraphic;

	[SerializeField]
	private RectTransform Mapicon;

	[SerializeField]
	private GameObject content;

	[SerializeField]
	private GameObject RootDot;

	[SerializeField]
	private RectTransform clouds;

	[HeaderAttribute("雲の画像")]
	[SerializeField]
	private Sprite[] cloudSprites = new Sprite[0];

	[SerializeField]
	private Image cloudParts;

	private List<CloudObject> cloudObjects = new List<CloudObject>();

	private Vector2 screenSize = Vector2.zero;

	public QuestMainController Questmaincontroller;

	private int pageID = 1;

	private Sprite mapSprite;

	public Sprite GetMapSprite => mapSprite;

	public int GetPageID => pageID;

	public void Init(QuestData qstData, MapRoot mapRoot, QuestData latestQuestData)
	{
		// D2 pads the page number to two digits, so page 3 gives quest_bg_map03.
		string bundleName = "quest_bg_map" + qstData.PAGE_ID.ToString("D2");
		mapSprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", bundleName);
		MapGraphic.sprite = mapSprite;
		MapGraphic.SetNativeSize();
		MapGraphic.transform.localPosition = new Vector3(0f, 0f, 0f);
		pageID = qstData.PAGE_ID;
		Questmaincontroller.NowPageID = pageID;
		// Removing and then adding keeps exactly one dictionary entry per page, pointing at the
		// latest instance.
		if (!Questmaincontroller.GetPageMapDataDic.ContainsKey(qstData.PAGE_ID))
		{
			Questmaincontroller.GetPageMapDataDic.Add(qstData.PAGE_ID, this);
		}
		else
		{
			Questmaincontroller.GetPageMapDataDic.Remove(qstData.PAGE_ID);
			Questmaincontroller.GetPageMapDataDic.Add(qstData.PAGE_ID, this);
		}
		CSVMapData dataFromAssetBundle = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVMapData>("csv", "map");
		List<MapData> list = new List<MapData>();
		// Entries are taken in enumeration order. The first one on this page with a larger
		// SYMBOL_ID ends the whole scan.
		foreach (MapData value in MAPSTATUS.MapDic.Values)
		{
			if (value.PAGE_ID == qstData.PAGE_ID)
			{
				if (value.SYMBOL_ID > qstData.SYMBOL_ID)
				{
					break;
				}
				list.Add(value);
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			MapData mapData = list[i];
			RectTransform rectTransform = Object.Instantiate(Mapicon);
			rectTransform.SetParent(content.transform, false);
			rectTransform.anchoredPosition = new Vector3(mapData.MAP_X, mapData.MAP_Y);
			MapIcon component = rectTransform.GetComponent<MapIcon>();
			component.Questmaincontroller = Questmaincontroller;
			component.Init(mapData, latestQuestData.SYMBOL_ID);
			// Routes start only from icons before the quest's symbol, each running to the next
			// collected icon with 29-unit margins and dots 30 apart. When there is no next icon,
			// the loop stops.
			if (list.Count >= 2 && mapData.SYMBOL_ID < qstData.SYMBOL_ID)
			{
				if (i + 1 > list.Count - 1)
				{
					break;
				}
				GameObject gameObject = new GameObject("Route" + i);
				gameObject.transform.SetParent(content.transform, false);
				MapRoute mapRoute = gameObject.AddComponent<MapRoute>();
				mapRoute.Init(new Vector2(mapData.MAP_X, mapData.MAP_Y), new Vector2(list[i + 1].MAP_X, list[i + 1].MAP_Y), 29f, 29f, 30f, RootDot);
			}
		}
		// The sprite bounds scaled by 100 define the area, centred on the map, that clouds spawn
		// into and wrap around.
		screenSize = 100f * mapSprite.bounds.size;
		foreach (CloudObject cloudObject in cloudObjects)
		{
			Object.Destroy(cloudObject.GameObject);
		}
		cloudObjects.Clear();
		CreateClouds();
	}

	private void CreateClouds()
	{
		int num = 0;
		float x = screenSize.x;
		float y = screenSize.y;
		num = 0;
		// x2 carries over between layers and advances 450 to 900 units per cloud, modulo width
		// plus 450. With a 2000-wide map it spans 0 to 2450, which becomes -1000 to 1450 after the
		// half-width shift.
		float x2 = Random.Range(0f, x + 450f);
		float y2 = Random.Range(0f, 72f);
		while (y2 < y)
		{
			CloudObject cloudObject = CreateCloud(x2 - 0.5f * x, y2 - 0.5f * y, num, 8f, 12f);
			if (cloudObject != null)
			{
				cloudObjects.Add(cloudObject);
			}
			x2 = (x2 + Random.Range(450f, 900f)) % (x + 450f);
			y2 += Random.Range(72f, 144f);
		}
		num = 1;
		y2 = Random.Range(0f, 120f);
		while (y2 < y)
		{
			CloudObject cloudObject2 = CreateCloud(x2 - 0.5f * x, y2 - 0.5f * y, num, 15f, 20f);
			if (cloudObject2 != null)
			{
				cloudObjects.Add(cloudObject2);
			}
			x2 = (x2 + Random.Range(450f, 900f)) % (x + 450f);
			y2 += Random.Range(120f, 240f);
		}
		num = 2;
		y2 = Random.Range(0f, 125f);
		while (y2 < y)
		{
			CloudObject cloudObject3 = CreateCloud(x2 - 0.5f * x, y2 - 0.5f * y, num, 25f, 50f);
			if (cloudObject3 != null)
			{
				cloudObjects.Add(cloudObject3);
			}
			x2 = (x2 + Random.Range(450f, 900f)) % (x + 450f);
			y2 += Random.Range(125f, 250f);
			// The third layer alternates sprites 2 and 3, because num goes 2, then 3, then wraps
			// back to 2.
			if (++num > 3)
			{
				num = 2;
			}
		}
	}

	private CloudObject CreateCloud(float x, float y, int index, float mimVel, float maxVel)
	{
		// Returns null when there is no template or no sprite for the index; the callers skip
		// nulls.
		if (cloudParts == null)
		{
			return null;
		}
		if (cloudSprites == null || index < 0 || index >= cloudSprites.Length)
		{
			return null;
		}
		Sprite sprite = cloudSprites[index];
		Vector2 size = 100f * sprite.bounds.size;
		Image image = Object.Instantiate(cloudParts);
		RectTransform component = image.GetComponent<RectTransform>();
		GameObject gameObject = image.gameObject;
		image.transform.SetParent(clouds, false);
		component.anchoredPosition = new Vector2(x, y);
		image.sprite = sprite;
		CloudObject cloudObject = new CloudObject
		{
			RectTransform = component,
			GameObject = gameObject,
			Image = image,
			Size = size,
			MinVelocity = mimVel,
			MaxVelocity = maxVel
		};
		ResetCloud(cloudObject);
		return cloudObject;
	}

	private void ResetCloud(CloudObject cloud)
	{
		// Scale is drawn between 0.9 and 1.111, and velocity between the layer's bounds, every
		// time a cloud is created or respawned.
		float num = Random.Range(0.9f, 1.111f);
		cloud.Scale = num;
		cloud.Velocity = Random.Range(cloud.MinVelocity, cloud.MaxVelocity);
		cloud.RectTransform.localScale = new Vector3(num, num, num);
		cloud.Image.SetNativeSize();
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		foreach (CloudObject cloudObject in cloudObjects)
		{
			float num = cloudObject.Velocity * deltaTime;
			cloudObject.RectTransform.anchoredPosition -= new Vector2(num, 0f);
			// This is the right edge of the scaled cloud. Once it passes the left edge of the
			// area, the cloud is recycled.
			float num2 = cloudObject.RectTransform.anchoredPosition.x + 0.5f * cloudObject.Scale * cloudObject.Size.x;
			if (num2 < -0.5f * screenSize.x)
			{
				// ResetCloud runs first so the new x uses the new scale, which puts the cloud's
				// left edge exactly on the area's right edge.
				ResetCloud(cloudObject);
				float x = 0.5f * screenSize.x + 0.5f * cloudObject.Scale * cloudObject.Size.x;
				float num3 = cloudObject.RectTransform.anchoredPosition.y + Random.Range(64f, 128f);
				// Wraps y back into the area. With height 1000 and y 480 plus 100, (580 + 500) %
				// 1000 - 500 gives -420.
				num3 = (num3 + 0.5f * screenSize.y) % screenSize.y - 0.5f * screenSize.y;
				cloudObject.RectTransform.anchoredPosition = new Vector2(x, num3);
			}
		}
	}
}
