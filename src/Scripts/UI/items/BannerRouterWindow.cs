/*
 * Window that picks one banner from BannerRouter.banners by weighted random choice, hands it to
 * bannerButton and reports SHOWB with its checksum. It listens to BannerRouter.Updated only
 * between OnShow and OnHide, so new banners arriving while it is open cause a fresh pick.
 */
using System.Collections.Generic;


using UnityEngine;
using Mimenia.SDK.GUI;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Networking;


namespace Mimenia.SDK.BannerRouter
{
	public class BannerRouterWindow : WindowBase
	{
        protected List<LoadedFile> banners;


		public BannerButton bannerButton;

		protected LoadedFile myFile;

		public int maxBannersCount = 6;
		
		protected override void Awake ()
		{
			base.Awake ();
		}

		private LoadedFile RandomFile
		{
			get
			{
				// PERCENT values are weights: for 20, 30 and 50 the total is 100, and a draw of 35
				// passes 20 and stops at the running sum 50, picking the second file.
				int full = 0;
				foreach(LoadedFile file in banners)
				{
					full+=file.GetIntValue(FileParam.PERCENT);
				}

				int random = Random.Range(0,full);

				int countFull = 0;
				LoadedFile maxFile = null;

				foreach(LoadedFile file in banners)
				{
					int curr = file.GetIntValue(FileParam.PERCENT);

					if(maxFile==null || curr>maxFile.GetIntValue(FileParam.PERCENT)) maxFile = file;
										
					countFull +=curr;
					
					if(countFull>random)
					{
						return file;
					}
				}

				// When all weights are 0 the draw is 0 and never exceeded, so the first file is
				// returned; an empty list returns null.
				return maxFile;
			}
		}

		protected void UpdateBanners(bool hasNew)
		{
            banners = BannerRouter.banners;

            if (banners == null)
            {
                return;
            }
            myFile = RandomFile;
            if (myFile == null)
            {
                return;
            }

			BannerRouter.SetEvent(RouterEvent.SHOWB, myFile.check);

			bannerButton.init(myFile);
		}

		public override void OnShow ()
		{
			base.OnShow ();

			BannerRouter.Updated += UpdateBanners;
			UpdateBanners (false);
		}

		public override void OnHide ()
		{
			base.OnHide ();

			BannerRouter.Updated -= UpdateBanners;
		}

	}
}
