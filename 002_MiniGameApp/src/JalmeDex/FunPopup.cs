using System;

namespace JalmeDex
{
    /// <summary>
    /// The toys shelf. Besides the shelf's own handling it announces every toy it spawns, so a
    /// tutorial page can follow the ball.
    /// </summary>
    public class FunPopup : ShelvedPetCarePopup
    {
        #region Data Members
        public event Action<UsablePetCareObject> onItemSpawn = delegate (UsablePetCareObject item) { };
        #endregion

        #region Methods
        public override void OnSpawnItem(UsablePetCareObject item)
        {
            base.OnSpawnItem(item);

            onItemSpawn(item);
        }
        #endregion
    }
}
