using UnityEngine;

namespace GameMissions
{
    /// <summary>
    /// Endless missions. Each value is the position of its mission in
    /// EndlessMissionCollection.Conquests, so the order in endless_missions.xml must match.
    /// </summary>
    public enum MissionTitle
    {
        DESTROY_ENEMYS_EASIER = 0,
        DESTROY_BOSSES = 1,
        DESTROY_ENEMYS_HARDER = 2
    }

    /// <summary>
    /// Records endless mission progress during an endless run. The collection is the saved copy in
    /// PlayerPrefs ("endless_missions_xml"), so progress carries over to the next run.
    /// </summary>
    public class EndlessMissionsInGame : Singleton<EndlessMissionsInGame>
    {
        public EndlessMissionCollection container;

        protected override void Awake()
        {
            base.Awake();
            container = EndlessMissionCollection.Load();
        }

        /// <summary>
        /// Adds to the mission's running total and saves on every call.
        /// </summary>
        public void SetConquest(MissionTitle title, int value = 1)
        {
            container.Conquests[(int)title].progress += value;
            container.Save();
        }
    }
}
