/*
 * A menu tile for one background that shows its sprite and, when used, makes it the profile's
 * active background.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using JalmeDex;

namespace JalmeDex { 
    public class BackgroundDisplay : MonoBehaviour
    {
        [FormerlySerializedAs("bottomImageIcon")]
        public Image imageIcon;

        public BackgroundItemAsset background { get; protected set; }

        public void SetBackgroundEquip(BackgroundItemAsset item) {
            this.background = item;
            // Without a sprite the image is disabled, so the tile does not keep a sprite from an
            // earlier assignment.
            if (item.displaySprite != null) {
                imageIcon.enabled = true;
                imageIcon.sprite = item.displaySprite;
            }
            else {
                imageIcon.enabled = false;
            }   
        }

        /// <summary>
        /// Stores the background looked up by item ID in the profile, saves, then redraws the scene
        /// background. A usage event is logged only when that redraw returns true.
        /// </summary>
        public void SpawnItem() {
            ProfileData profileData = AppMain.GetAppMainInstance().player.GetProfileData();
            profileData.SetBackground((BackgroundEquip)ItemLoader.GetInstance().GetEquip(background.itemID));
            AppMain.GetAppMainInstance().SaveData();

            if(PetCareManager.GetInstance().UpdateBackground()) {
               SOLNONORAnalytics.SOLNONORAnalyticsClass.GetInstance().LogItemUsage(background.itemID , 1);
            }
        }
    }
}
