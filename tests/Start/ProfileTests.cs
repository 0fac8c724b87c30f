using System.Collections.Generic;
using System.IO;
using JalmeDex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ProfileTests : EngineTest
    {
        [Fact]
        public void SavedProfileIsReadBack()
        {
            var profile = new ProfileData(ProfileSaverLoader.GetAvailableProfileNum(), "Ann", new List<PetData>(),
                new ItemData[0], new ItemData[0], new ItemData[0], new EquipData[0], new EquipData[0]);
            profile.coins = 100;
            ProfileSaverLoader.SaveProfileData(profile);

            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, ProfileSaverLoader.SAVE_FILENAME)));
            ProfileData read = ProfileSaverLoader.LoadProfileData(profile.profileNumber);
            Assert.Equal("Ann", read.profileName);
            Assert.Equal(100, read.coins);
        }
    }
}
