/*
 * Base panel for one challenge. Initialize stores the holder, loads the two background sprites
 * from the "image" asset bundle, rebuilds one ChallengeQuestNode per quest under content, and
 * formats the close date. The banner is downloaded when the panel is enabled, from UrlBase plus
 * the holder's BannerImage, and the download is stopped when the panel is disabled. Quest node
 * clicks are forwarded through ChallengeQuestSelected, and the detail button passes the holder to
 * ChallengeDetailSelected.
 */
using System.Collections;
using System;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using PrideTor;

/// <summary>
/// 挑戦状出現時に情報表示
/// </summary>
public class ChallengeQuestSelect2 : MonoBehaviour
{
		/// <summary>
		/// Set by Initialize; OnEnable, OnChallengeDetailClicked and subclasses read it.
		/// </summary>
		protected ChallengeDataHolder holder;

		[SerializeField] private Text challengeNameText = null;
		[SerializeField,Tooltip("背景画像")] private Image bg = null;
		[SerializeField,Tooltip("背景の下部カバー画像")] private Image bgBottomCover = null;

		[SerializeField,Tooltip("終了日時")] private Text closeDateTime = null;
		[SerializeField] private RawImage image = null;
		[SerializeField] private RectTransform content = null;
		[SerializeField] private ChallengeQuestNode questNode = null;	

		public Action<ChallengeQuestDataHolder> ChallengeQuestSelected;
		public Action<ChallengeDataHolder> ChallengeDetailSelected;

		private IEnumerator bannerCoroutine;

		public static string UrlBase
		{
				get
				{
						return Config.WEBROOT + "resources/";
				}
		}

		private void OnEnable()
		{
				// The download starts only when the panel is enabled with a holder and without a
				// texture. Initialize alone does not start it, so a panel that is initialized
				// while already active loads no banner until it is enabled again.
				if (this.image && !this.image.texture && holder != null)
				{
						StartCoroutine( this.bannerCoroutine = this.SetBannerImage(UrlBase + holder.BannerImage));
				}
		}

		private void OnDisable()
		{
				if (this.bannerCoroutine != null)
				{
						StopCoroutine(this.bannerCoroutine);
						this.bannerCoroutine = null;
				}
		}

		public virtual void Initialize(ChallengeDataHolder data)
		{
				if (data == null)
				{
						throw new ArgumentNullException();
				}
				this.holder = data;

				this.bg.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "challenge_bg_01");
				this.bgBottomCover.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "challenge_bg_01_coverlower");

				if (this.challengeNameText)
				{
						this.challengeNameText.text = data.Name;
				}

				if (this.content)
				{
						// Destroy is deferred to the end of the frame, so the old nodes can be
						// removed safely while the transform is being iterated.
						foreach (RectTransform n in this.content)
								GameObject.Destroy(n.gameObject);

						foreach (var v in data.Quests)
						{
								var o = GameObject.Instantiate(this.questNode);
								o.transform.SetParent(this.content, false);
								o.Init(v);
								// Each node's click is routed through OnChallengeQuestClicked to
								// this panel's ChallengeQuestSelected.
								o.Clicked += this.OnChallengeQuestClicked;
						}
				}

				if (this.closeDateTime)
				{
						try
						{
								if (!string.IsNullOrEmpty(data.CloseTime))
								{
										// Parsed with DateTime.Parse; a string it cannot parse
										// throws, and the catch hides the label and logs the
										// error.
										var d = DateTime.Parse(data.CloseTime);
										this.closeDateTime.gameObject.SetActive(true);
										// Hour is shown unpadded and minutes are padded to two
										// digits.
										this.closeDateTime.text = string.Format("{0}月{1}日{2}:{3:00}まで", d.Month, d.Day, d.Hour, d.Minute);
								}
								else
								{
										this.closeDateTime.gameObject.SetActive(false);
								}
						}
						catch (Exception e)
						{
								this.closeDateTime.gameObject.SetActive(false);
								Debug.LogError(e);
						}
				}
		}

		// バナー画像の切り替え
		private IEnumerator SetBannerImage(string url)
		{
				yield return CachedWWWLoader.Load(url, (www) =>
		                         {
		                                 // On a download error the existing texture is kept and
		                                 // only a warning is logged.
		                                 if (www.error != null)
		                                 {
		                                         Debug.LogWarning(www.error + " : " + url);
		                                         return;
		                                 }
		                                 if (this.image)
		                                 {
		                this.image.gameObject.SetActive(true);
		                                         if (this.image.texture)
		                                         {
		                                                 // The previous texture is destroyed before the new
		                                                 // one is assigned, so replaced banners do not stay
		                                                 // in memory.
		                                                 var t = this.image.texture;
		                                                 this.image.texture = null;
		                                                 Destroy(t);
		                                         }
		                                         this.image.texture = www.textureNonReadable;
		                                         this.image.texture.filterMode = FilterMode.Bilinear;
		                                         this.image.texture.wrapMode = TextureWrapMode.Clamp;
		                                 }
		                         }, null);
		}

		private void OnChallengeQuestClicked(ChallengeQuestDataHolder data)
		{
				if(this.ChallengeQuestSelected!=null)
						this.ChallengeQuestSelected(data);
		}

		public void OnChallengeDetailClicked()
		{
				if (this.ChallengeDetailSelected != null)
				this.ChallengeDetailSelected( this.holder );
		}
}
