using UnityEngine;
using UnityEngine.UI;
using VELDANIA.Constant.PhotonAPI;

namespace VELDANIA.Api.LeaderBoard
{
    /// <summary>
    /// Leaderboard screen. Its player-info popup shows one player's server record, e.g. an opponent
    /// from the revenge list.
    /// </summary>
    public class LeaderBoard : MonoBehaviour
    {
        public static LeaderBoard instance;

        public GameObject PopupPlayerInfo;
        public Text txtPlayerName;
        public Image imgAvatar;
        public Text txtPvPRank;
        public Text txtScoreCampaign;
        public Text txtStarCampaign;
        public Text txtScoreEndless;
        public Text txtScoreBossMode;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// An avatar id of NONE_AVATAR (-1) means the avatar is loaded from avatar_url.
        /// </summary>
        public void SetData_2_UIPlayerInfo(PlayerModel model)
        {
            txtPlayerName.SetString(model.player_name);
            if (model.avatar_id != ConstantValue.NONE_AVATAR)
            {
                imgAvatar.sprite = ProfileManager.instance.GetAvatar(model.avatar_id);
            }
            else
            {
                ApiManager.Instance.GetSpriteFromURL(model.avatar_url, spiteResult =>
                {
                    imgAvatar.sprite = spiteResult;
                });
            }
            txtPvPRank.SetString(model.pvp_rank.ToString());
            txtScoreCampaign.SetString(model.score_campaign.ToString());
            txtStarCampaign.SetString(model.star_campaign.ToString());
            txtScoreEndless.SetString(model.endless_score_weekly.ToString());
            txtScoreBossMode.SetString(model.boss_score_weekly.ToString());
            PopupPlayerInfo.SetActive(true);
        }
    }
}
