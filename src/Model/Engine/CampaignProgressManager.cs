using System;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace Selnozo.Source.Model.Engine
{
	/// <summary>
	/// Campaign progress manager
	/// </summary>
	public static class CampaignProgressManager
	{
		static CampaignProgress campaignProgress;

		/// <summary>
		/// Current campaign progress
		/// </summary>
		public static CampaignProgress Progress
		{
			get { return campaignProgress; }
		}

		/// <summary>
		/// Initialize campaign progress manager
		/// </summary>
		public static void Initialize()
		{
			// Must run before LoadProgress, which merges into this instance.
			campaignProgress = new CampaignProgress();
		}

		/// <summary>
		/// Load progress from storage
		/// </summary>
		/// <param name="storageContainer"></param>
		public static void LoadProgress(StorageContainer storageContainer)
		{
			try
			{
				//Open file
				using (Stream stream = storageContainer.OpenFile("campaign.dat", FileMode.Open))
				{
					//deserialize
					XmlSerializer serializer = new XmlSerializer(typeof(CampaignProgress));
					CampaignProgress loaded = (CampaignProgress)serializer.Deserialize(stream);
					//Merge progress to what current is running
					campaignProgress.Merge(loaded);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Save progress to storage
		/// </summary>
		public static void SaveProgress(StorageContainer storageContainer)
		{
			try
			{
				//Save campaign progress
				using (Stream stream = storageContainer.CreateFile("campaign.dat"))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(CampaignProgress));
					serializer.Serialize(stream, campaignProgress);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
