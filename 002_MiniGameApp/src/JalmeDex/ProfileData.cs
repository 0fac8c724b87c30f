/*
 * Keeps one player's profile: coins, pets, consumable item stacks per need, equippable backgrounds
 * and accessories, tutorial flags, timestamps, stats and recorded audio files. Inventory arrays
 * are never resized in place. Methods copy an array into a List, change the list and store a fresh
 * array, so an array a caller fetched earlier does not gain the new entries. Lookups are linear
 * searches by item ID or pet type, and each returns the first match. AchievementTypeExtensions
 * builds one AchievementTypeHelper per achievement type on first request and keeps it in a static
 * cache until Unload. Each helper loads its sprite once, on demand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Vectrosity;

namespace JalmeDex
{
    [Serializable]
    public class ProfileData
    {
        /// <summary>
        /// Only AddCoins changes this here, and nothing bounds it. A negative value subtracts and
        /// can take the total below zero.
        /// </summary>
        public int coins = 0;

        //user data
        private int _profileNumber;
        private string _profileName;
        private string _gainedAchievements;
        private List<PetData> _petData = new List<PetData>();
        private ItemData[] _funItems, _hygieneItems, _foodItems;
        private EquipData[] _backgrounds, _accessories;
        private bool _isSelectionTutorialDone;
        private bool _isPetCareTutorialDone;
        private bool _isInventoryTutorialDone;
        private bool _isStoreTutorialDone;
        private bool _isAchievementTutorialDone;
        private StatTracker _statTracker;
        /// <summary>
        /// These timestamps are not set by the constructor, so they hold DateTime.MinValue until
        /// assigned.
        /// </summary>
        private DateTime _lastLoginTime;
        private DateTime _lastARFeed;
        private DateTime _lastARDance;
        /// <summary>
        /// The constructor sets this to an empty array. Profiles loaded without it can hold null,
        /// which GenerateNewAudioFile handles.
        /// </summary>
        private AudioFile[] _audioFiles;

        //properties
        public int profileNumber {get{return _profileNumber;}}
        public string profileName {get{return _profileName;}}
        public string gainedAchievements {get{return _gainedAchievements;}}
        /// <summary>
        /// Returns the live list, so callers who add or remove entries change the profile directly.
        /// </summary>
        public List<PetData> petData { get { return _petData; } }
        public ItemData[] funItems { get { return _funItems; } }
        public ItemData[] hygieneItems { get { return _hygieneItems; } }
        public ItemData[] foodItems { get { return _foodItems; } }

        public bool IsSelectionTutorialDone
        {
            get { return _isSelectionTutorialDone; }
            set { _isSelectionTutorialDone = value; }
        }

        public bool IsPetCareTutorialDone
        {
            get { return _isPetCareTutorialDone; }
            set { _isPetCareTutorialDone = value; }
        }

        public bool IsInventoryTutorialDone
        {
            get { return _isInventoryTutorialDone; }
            set { _isInventoryTutorialDone = value; }
        }

        public bool IsStoreTutorialDone
        {
            get { return _isStoreTutorialDone; }
            set { _isStoreTutorialDone = value; }
        }

        public bool IsAchievementTutorialDone
        {
            get { return _isAchievementTutorialDone; }
            set { _isAchievementTutorialDone = value; }
        }

        /// <summary>
        /// Backgrounds is the only equip array with a public setter. Accessories can only change
        /// through AddItem.
        /// </summary>
        public EquipData[] backgrounds { 
            get { return _backgrounds; } 
            set
            {
                _backgrounds = value;
            } 
        }

        public EquipData[] accessories { get { return _accessories; } }

        public StatTracker statTracker { get { return _statTracker; } }

        public DateTime lastLoginTime
        {
            get { return _lastLoginTime; }
            set {_lastLoginTime = value; }
        }
        public DateTime lastARFeed
        {
            get { return _lastARFeed; }
            set { _lastARFeed = value; }
        }
        public DateTime lastARDance
        {
            get { return _lastARDance; }
            set { _lastARDance = value; }
        }



        public AudioFile[] audioFiles
        {
            get { return _audioFiles; }
            set { _audioFiles = value;  }
        }

        /// <summary>
        /// The arrays and list are stored as given, not copied. Lookups such as GetItemData and
        /// GetEquipData read .Length on every array, so each is expected to be non-null. coins
        /// starts at 0 and all tutorial flags start false.
        /// </summary>
        public ProfileData(int profileNumber, string profileName, List<PetData> petData, ItemData[] foodItems, ItemData[] funItems, ItemData[] hygieneItems, EquipData[] backgrounds, EquipData[] accessories)
        {
            //app data default setup
            _profileNumber = profileNumber;
            _profileName = profileName;
            _petData = petData;
            _foodItems = foodItems;
            _funItems = funItems;
            _hygieneItems = hygieneItems;
            _isPetCareTutorialDone = false;
            _isSelectionTutorialDone = false;
            _statTracker = new StatTracker();

            _backgrounds = backgrounds; //temporary values, this value may change if the user has different values for this when they load
            _accessories = accessories;

            //create blank array
            _audioFiles = new AudioFile[0];
        }

        public void SetLastLoginTime(DateTime time)
        {
            _lastLoginTime = time;
        }

        public bool HasPet()
        {
            // True as soon as at least one pet exists.
            return (petData.Count > 0);
        }

        /// <summary>
        /// Returns the first pet whose petType matches, or null when none does.
        /// </summary>
        public PetData GetPet(PetType petType)
        {
            for (int i = 0; i < _petData.Count; i++)
            {
                if (_petData[i].petType == petType)
                {
                    return _petData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A pet of the same type is replaced in place and the method returns -1. Otherwise the pet
        /// is appended and its new index is returned. For example, with two pets a new type lands
        /// at index 2 and the call returns 2. This keeps at most one pet per type.
        /// </summary>
        public int SetPet(PetData petData)
        {
            bool hasOverridenPet = false;
            for (int i = 0; i < _petData.Count; i++)
            {
                if (_petData[i].petType == petData.petType)
                {
                    _petData[i] = petData;
                    hasOverridenPet = true;
                    break;
                }
            }

            if (!hasOverridenPet)
            {
                _petData.Add(petData);
                return _petData.Count - 1;
            }

            return -1;
        }

        public int GetPetLevel(PetType petType)
        {
            for (int i = 0; i < _petData.Count; i++)
            {
                if (_petData[i].petType == petType)
                {
                    // -1 is returned when no pet of the type exists, which callers can tell apart
                    // from any real level.
                    return _petData[i].petLVL;
                }
            }
            return -1;
        }

        public int GetMaxPetLevel()
        {
            // The result stays -1 when the profile has no pets.
            int maxPetLevel = -1;
            for (int i = 0; i < _petData.Count; i++)
            {
                maxPetLevel = Mathf.Max(_petData[i].petLVL, maxPetLevel);
            }
            return maxPetLevel;
        }

        public NeedDurationPair GetNextNeedTypeToExpire(float targetPercentage)
        {
            int minValIndex = -1;
            // Starting from NONE at positive infinity means any real pair from a pet replaces it.
            // With no pets, this sentinel is what comes back.
            NeedDurationPair minVal = new NeedDurationPair(NeedType.NONE, float.PositiveInfinity);
            for (int i = 0; i < petData.Count; i++)
            {
                // Each pet reports its own soonest need to reach targetPercentage. The overall
                // minimum is chosen using NeedDurationPair's less-than operator.
                NeedDurationPair currVal = petData[i].GetNextNeedToExpire(targetPercentage);
                if (currVal < minVal)
                {
                    minValIndex = i;
                    minVal = currVal;
                }
            }
            return minVal;
        }

        public void SetGainedAchivements(string gainedAchievements)
        {
            this._gainedAchievements = gainedAchievements;
        }

        public void AddCoins(int val)
        {
            coins += val;
        }

        /// <summary>
        /// Only Accessory and Background are handled. The matching array is copied, the item is
        /// appended if its ID is not already owned, and a new array is stored. An owned ID changes
        /// nothing, since equip items carry no count. Any other EquipType starts from an empty list
        /// and stores nothing.
        /// </summary>
        public void AddItem(EquipData newItem, EquipType type)
        {
            List<EquipData> equipData;

            switch (type)
            {
                case EquipType.Accessory:
                    Debug.Log("Get Accessories");
                    equipData = new List<EquipData>(accessories);
                    break;
                
                case EquipType.Background:
                    Debug.Log("Get BGs");
                    equipData = new List<EquipData>(backgrounds);
                    break;

                default:
                    equipData = new List<EquipData>();
                    break;
            }

            bool hasItem = false;
            for (int i = 0; i < equipData.Count; i++)
            {
                if (equipData[i].itemID == newItem.itemID)
                {
                    hasItem = true;
                    break;
                }
            }

            //didn't find the matching element in the current layout, so need to add a new element to the inventory
            if (!hasItem)
            {
                equipData.Add(newItem);
            }

            //store new item array
            switch (type)
            {
                case EquipType.Accessory:
                    _accessories = equipData.ToArray();
                    break;

                case EquipType.Background:
                    _backgrounds = equipData.ToArray();
                    break;
            }
        }

        /// <summary>
        /// Equips one background and unequips every owned background for the same pet type, so each
        /// pet type has at most one equipped. If the background's ID is not owned, nothing changes.
        /// Flags are written directly into the existing backgrounds array.
        /// </summary>
        public void SetBackground(BackgroundEquip background)
        {
            PetType backgroundPetType = background.petType;
            int backgroundIndex = -1;
            for (int i = 0; i < backgrounds.Length; i++)
            {
                if (backgrounds[i].itemID == background.itemID)
                {
                    backgroundIndex = i;
                    break;
                }
            }

            if (backgroundIndex != -1)
            {
                for (int i = 0; i < backgrounds.Length; i++)
                {
                    // The pet type here comes from the loaded asset via ItemLoader, not from the
                    // saved entry. The cast expects every owned background ID to resolve to a
                    // BackgroundItemAsset.
                    PetType type = ((BackgroundItemAsset)ItemLoader.GetInstance().GetEquipAsset(backgrounds[i].itemID)).petType;
                    if (type == backgroundPetType)
                    {
                        backgrounds[i].isEquipped = false;
                    }
                }
                backgrounds[backgroundIndex].isEquipped = true;
            }
        }

        public BackgroundEquip GetEquippedBackground(PetType type)
        {
            for (int i = 0; i < backgrounds.Length; i++)
            {
                // Matching is by the equipped flag plus the ID containing the pet type's enum name
                // in lower case. This is a substring test on the ID, unlike SetBackground, which
                // groups backgrounds by the asset's petType.
                if (backgrounds[i].isEquipped && backgrounds[i].itemID.Contains(type.ToString().ToLower()))
                {
                    // Returns the first match, converted to an equippable item, or null when no
                    // equipped background matches.
                    return (BackgroundEquip)backgrounds[i].ConvertToEquippableItem();
                }
            }
            return null;
        }

        public EquipData GetEquippedBackgroundData(PetType type)
        {
            for (int i = 0; i < backgrounds.Length; i++)
            {
                // Same substring match as GetEquippedBackground, but this returns the stored entry
                // itself, so changes to it affect the profile.
                if (backgrounds[i].isEquipped && backgrounds[i].itemID.Contains(type.ToString().ToLower()))
                {
                    return backgrounds[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Consumables are checked first and return their stack count. An owned background or
        /// accessory counts as 1, and anything else as 0.
        /// </summary>
        public int GetItemQuantity(string itemID)
        {
            ItemData data = GetItemData(itemID);

            if (data != null)
            {
                return data._itemAmount;
            }
            else
            {
                if(GetEquipData(itemID) != null)
                {
                    return 1;
                }
            }
            return 0;
        }

        public EquipData GetEquipData(string id)
        {
            // Backgrounds are searched before accessories, so if both held the same ID, the
            // background would be returned.
            for (int i = 0; i < backgrounds.Length; i++)
            {
                if (backgrounds[i].itemID == id)
                {
                    return backgrounds[i];
                }
            }
            for(int i = 0; i < accessories.Length; i++)
            {
                if(accessories[i].itemID == id)
                {
                    return accessories[i];
                }
            }

            return null;
        }

        public ItemData GetItemData(string id)
        {
            // Search order is food, then hygiene, then fun, and the first ID match wins.
            for (int i = 0; i < foodItems.Length; i++)
            {
                if (foodItems[i]._itemID == id)
                {
                    return foodItems[i];
                }
            }
            for (int i = 0; i < hygieneItems.Length; i++)
            {
                if (hygieneItems[i]._itemID == id)
                {
                    return hygieneItems[i];
                }
            }
            for (int i = 0; i < funItems.Length; i++)
            {
                if (funItems[i]._itemID == id)
                {
                    return funItems[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Decrements the amount of each food entry whose ID matches and drops an entry once its
        /// amount reaches 0 or below. It then stores a new array built from the list. An unknown ID
        /// leaves the contents unchanged but still replaces the array.
        /// </summary>
        public void ConsumeFoodItem(string itemID)
        {
            List<ItemData> list = new List<ItemData>();
            for (int i = 0; i < _foodItems.Length; i++)
            {
                list.Add(_foodItems[i]);
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i]._itemID == itemID)
                {
                    // The decrement changes the ItemData object itself, which the old array also
                    // references.
                    list[i]._itemAmount--;
                    if (list[i]._itemAmount <= 0)
                    {
                        list.RemoveAt(i);
                    }
                }
            }
            _foodItems = list.ToArray();
        }

        /// <summary>
        /// FUN, HUNGER and HYGIENE map to the fun, food and hygiene arrays. Any other NeedType
        /// starts from an empty list and nothing is stored.
        /// </summary>
        public void AddItem(ItemData newItem, NeedType itemType)
        {
            //pass by value so that once new elements are add, it doesn't have to pass an entire new array back
            List<ItemData> itemData;
            switch (itemType)
            {
                case NeedType.FUN:
                    itemData = new List<ItemData>(funItems);
                    break;

                case NeedType.HUNGER:
                    itemData = new List<ItemData>(foodItems);
                    break;

                case NeedType.HYGIENE:
                    itemData = new List<ItemData>(hygieneItems);
                    break;

                default:
                    itemData = new List<ItemData>();
                    break;
            }

            //iterate through all current items to see if any of them match the new item to add
            bool hasItem = false;
            for (int i = 0; i < itemData.Count; i++)
            {
                if (itemData[i]._itemID == newItem._itemID)
                {
                    // An existing stack grows by exactly one, whatever amount newItem carries.
                    // Only a first-time item keeps its own _itemAmount, because the passed object
                    // itself is appended.
                    itemData[i]._itemAmount++;
                    hasItem = true;
                    break;
                }
            }

            //didn't find the matching element in the current layout, so need to add a new element to the inventory
            if (!hasItem)
            {
                itemData.Add(newItem);
            }

            //store new item array
            switch (itemType)
            {
                case NeedType.FUN:
                    _funItems = itemData.ToArray();
                    break;

                case NeedType.HUNGER:
                    _foodItems = itemData.ToArray();
                    break;

                case NeedType.HYGIENE:
                    _hygieneItems = itemData.ToArray();
                    break;
            }
        }

        /// <summary>
        /// Builds an identifier "&lt;profileName&gt;_&lt;n&gt;" and a display name "Sound
        /// &lt;m&gt;" that no existing file uses. It starts from n = count and m = count + 1 and
        /// increments each independently while it clashes. The file is not added here; SetAudioFile
        /// does that.
        /// </summary>
        public AudioFile GenerateNewAudioFile()
        {
            //in case the ProfileData for an older user doesn't have the array initialized from an older sav, create it new
            if(_audioFiles == null)
            {
                Debug.Log ("[ProfileData] _audioFiles are null, updating.");
                _audioFiles = new AudioFile[0];
            }

            //default values
            int curNum = _audioFiles.Length;
            string filename = _profileName + "_" + curNum;
            int recordingNum = _audioFiles.Length + 1;
            string recordingName = "Sound " + recordingNum;

            bool hasGeneratedName = false;
            bool hasGeneratedIdentifier = false;

            // Example: with profile name P and files (P_0, "Sound 1") and (P_2, "Sound 3"), the
            // first pass finds both P_2 and "Sound 3" taken. The second pass tries P_3 and "Sound
            // 4", which are both free. Each pass advances at least one candidate, so the loop ends
            // after at most count + 1 passes.
            while (true)
            {
                //check objects for name duplicates
                bool hasNameClash = false;
                bool hasIDClash = false;

                //break as soon as both clashes are found
                for (int i = 0; i < _audioFiles.Length; i++)
                {
                    // Once a clash is seen it stays true for the rest of the pass. The scan stops
                    // early only when both kinds of clash have been found.
                    hasIDClash = hasIDClash == false ? _audioFiles[i].identifier == filename : hasIDClash;
                    hasNameClash = hasNameClash == false ? _audioFiles[i].recordingName == recordingName : hasNameClash;

                    if(hasIDClash && hasNameClash)
                    {
                        break;
                    }
                }

                //generate new name and attempt again
                if (!hasGeneratedName)
                {
                    // After a name is accepted it is locked. Later passes that are still searching
                    // for an identifier do not change it.
                    if (!hasNameClash)
                    {
                        hasGeneratedName = true;
                    }
                    else
                    {
                        recordingNum++;
                        recordingName = "Sound " + (recordingNum);
                    }
                }

                //generate new ID and attempt again
                if (!hasGeneratedIdentifier)
                {
                    if (!hasIDClash)
                    {
                        hasGeneratedIdentifier = true;
                    }
                    else
                    {
                        curNum++;
                        filename = _profileName + "_" + curNum;
                    }
                }

                //no clashes, return new file
                if(hasGeneratedName && hasGeneratedIdentifier)
                {
                    break;
                }
            }
            return new AudioFile(filename, recordingName);
        }

        public bool ContainsAudioFile(string identifier)
        {
            // Exact identifier match only; recordingName is not considered.
            for (int i = 0; i < _audioFiles.Length; i++)
            {
                if (_audioFiles[i].identifier == identifier)
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContainsAudioFileWithName(string recordingName)
        {
            for (int i = 0; i < _audioFiles.Length; i++)
            {
                if (_audioFiles[i].recordingName == recordingName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the entry with the same identifier. Otherwise it appends by building an array
        /// one element longer and copying the old entries across.
        /// </summary>
        public void SetAudioFile(AudioFile file)
        {
            bool hasFile = false;
            for (int i = 0; i < _audioFiles.Length; i++)
            {
                if (_audioFiles[i].identifier == file.identifier)
                {
                    audioFiles[i] = file;
                    hasFile = true;
                    break;
                }
            }

            //need to append the new element to the end of the array
            if(!hasFile)
            {
                AudioFile[] tempFiles = new AudioFile[audioFiles.Length + 1];
                for (int i = 0; i < tempFiles.Length - 1; i++)
                {
                    tempFiles[i] = _audioFiles[i];
                }
                tempFiles[tempFiles.Length - 1] = file;
                audioFiles = tempFiles;
            }
        }

        /// <summary>
        /// Builds an array one element shorter that omits the first entry whose identifier matches
        /// file's. Entries after it shift down by one. The clip is deleted through the passed file
        /// object before the new array is stored.
        /// </summary>
        public void DeleteAudioFIle(AudioFile file)
        {
            AudioFile[] newFiles = new AudioFile[_audioFiles.Length - 1];
            bool hasFile = false;
            for (int i = 0; i < _audioFiles.Length; i++)
            {
                if (hasFile)
                {
                    newFiles[i - 1] = _audioFiles[i];
                }
                else
                {
                    if (_audioFiles[i].identifier == file.identifier)
                    {
                        hasFile = true;
                    }
                    else
                    {
                        newFiles[i] = _audioFiles[i];
                    }
                }
            }
            file.DeleteAudioClip();
            audioFiles = newFiles;
        }

        private ItemData GetUsableItemByID(List<ItemData> list, string id)
        {
            // Returns the first list entry with the given ID, or null.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i]._itemID == id)
                {
                    return list[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Display data for one achievement: title, description, a level and the resource name of its
    /// sprite.
    /// </summary>
    public class AchievementTypeHelper
    {
        public string title;
        public string description;
        public int level;
        public string resourcePath;
        Sprite sprite;

        public AchievementTypeHelper(string title, string description, int level, string resourcePath)
        {
            this.title = title;
            this.description = description;
            this.level = level;
            this.resourcePath = resourcePath;
        }

        /// <summary>
        /// The sprite is cached once loaded. A null load result is not cached, so the load is tried
        /// again on the next call.
        /// </summary>
        public Sprite GetSprite()
        {
            if(sprite != null)
            {
                return sprite;
            }

            sprite = ItemLoader.GetInstance().GetSprite("Achievements/" + resourcePath);
            return sprite;
        }
    }

    public static class AchievementTypeExtensions
    {
        /// <summary>
        /// A static cache shared by every caller. It lives until Unload clears it, after which
        /// helpers and their sprites are rebuilt on demand.
        /// </summary>
        static Dictionary<AchievementType, AchievementTypeHelper> cachedAchievements = new Dictionary<AchievementType, AchievementTypeHelper>();

        public static void Unload()
        {
            cachedAchievements.Clear();
        }

        /// <summary>
        /// Returns the cached helper for the type, or builds it on first request and caches it. The
        /// returned object is shared, so changes to its public fields are seen by every later
        /// caller.
        /// </summary>
        public static AchievementTypeHelper GetData(this AchievementType type)
        {
            if (cachedAchievements.ContainsKey(type))
            {
                return cachedAchievements[type];
            }

            AchievementTypeHelper newHelper;
            switch (type)
            {
                case AchievementType.PetHappyDay:
                    // Within each three-step series the level goes 1, 2, 3. Sprite names are
                    // looked up under "Achievements/".
                    newHelper = new AchievementTypeHelper("Amazing First Timer!", "Keep your pet happy for a day.", 1, "happy_bronze");
                    break;

                case AchievementType.PetHappyWeek:
                    newHelper = new AchievementTypeHelper("What a Good Owner!", "Keep your pet happy for a week.", 2, "happy_silver");
                    break;

                case AchievementType.PetHappyMonth:
                    newHelper = new AchievementTypeHelper("The Best Pet Owner Ever!", "Keep your pet happy for a month.", 3, "happy_gold");
                    break;

                case AchievementType.PetFirstFeed:
                    newHelper = new AchievementTypeHelper("Nom Nom Nom!", "Feed your pet for the first time.", 1, "feed_bronze");
                    break;

                case AchievementType.PetFeed30Times:
                    newHelper = new AchievementTypeHelper("Sir Feeds-alot!", "Feed your pet 30 times.", 2, "feed_silver");
                    break;

                case AchievementType.PetFeed50Times:
                    newHelper = new AchievementTypeHelper("All You Can Eat Buffet!", "Feed your pet 50 times.", 3, "feed_gold");
                    break;

                case AchievementType.PetFirstClean:
                    newHelper = new AchievementTypeHelper("Squeaky Clean!", "Clean your pet for the first time.", 1, "clean_bronze");
                    break;

                case AchievementType.PetClean30Times:
                    newHelper = new AchievementTypeHelper("Sir Scrub-alot!", "Clean your pet 30 times.", 2, "clean_silver");
                    break;

                case AchievementType.PetClean50Times:
                    newHelper = new AchievementTypeHelper("Spotless!", "Clean your pet 50 times.", 3, "clean_gold");
                    break;

                case AchievementType.PetFirstPlay:
                    newHelper = new AchievementTypeHelper("Fun, Fun, Fun!", "Play with your pet for the first time.", 1, "play_bronze");
                    break;

                case AchievementType.PetPlay30Times:
                    newHelper = new AchievementTypeHelper("Sir Plays-alot!", "Play with your pet 30 times.", 2, "play_silver");
                    break;

                case AchievementType.PetPlay50Times:
                    newHelper = new AchievementTypeHelper("The Happiest Pet Ever!", "Play with your pet 50 times.", 3, "play_gold");
                    break;

                case AchievementType.FirstTimeAdopter:
                    newHelper = new AchievementTypeHelper("First Time Adopter!", "Adopt 1 pet.", 1, "Trophies_First_time_adopter");
                    break;

                case AchievementType.UltimateAnimalLover:
                    newHelper = new AchievementTypeHelper("Ultimate Animal Lover!", "Adopt 1 of each pet.", 1, "Trophies_Ultimate_animal_lover");
                    break;

                case AchievementType.FruitSalad:
                    newHelper = new AchievementTypeHelper("Fruit Salad", "Feed pet 5 different fruit items.", 1, "Trophies_Fruit_Salad");
                    break;

                case AchievementType.MouseFirst1stPlace:
                    newHelper = new AchievementTypeHelper("The Mouse Race Winner!", "Finish 1st place in the mouse race one time.", 1, "mouseMG_bronze");
                    break;

                case AchievementType.Mouse1stPlace5Times:
                    newHelper = new AchievementTypeHelper("The Mouse Race Expert!", "Finish 1st place in the mouse race 5 times.", 2, "mouseMG_silver");
                    break;

                case AchievementType.Mouse1stPlace10Times:
                    newHelper = new AchievementTypeHelper("The Mouse Race Champion!", "Finish 1st place in the mouse race 10 times.", 3, "mouseMG_gold");
                    break;

                case AchievementType.TurtleFirstPlay:
                    newHelper = new AchievementTypeHelper("Underwater Winner", "Play the turtle turbo game once.", 1, "turtleMG_bronze");
                    break;

                case AchievementType.TurtlePlay10Times:
                    newHelper = new AchievementTypeHelper("Underwater Veteran", "Play the turtle turbo game 10 times.", 2, "turtleMG_silver");
                    break;

                case AchievementType.TurtleAvoidObstacles:
                    newHelper = new AchievementTypeHelper("Tough Turtle", "Finish mini game without hitting any obstacles.", 3, "turtleMG_gold");
                    break;

                case AchievementType.BirdSing5Songs:
                    newHelper = new AchievementTypeHelper("Kara-Okay!", "Sing a 5 note song.", 1, "birdMG_bronze");
                    break;

                case AchievementType.BirdSing10Songs:
                    newHelper = new AchievementTypeHelper("Songchick", "Sing a 10 note song.", 2, "birdMG_silver");
                    break;

                case AchievementType.BirdSing20Songs:
                    newHelper = new AchievementTypeHelper("Songbird", "Sing a 20 note song.", 3, "birdMG_gold");
                    break;

                case AchievementType.MazePlay3Times:
                    newHelper = new AchievementTypeHelper("Labyrinth Veteran", "Play the Cheese Quest minigame 3 times.", 1, "mouseMG2_bronze");
                    break;

                case AchievementType.Maze25Cheese:
                    newHelper = new AchievementTypeHelper("The Cheddar Bandit", "Get a total of 25 cheeses.", 2, "mouseMG2_silver");
                    break;

                case AchievementType.MazeNoDeath:
                    newHelper = new AchievementTypeHelper("The A-maze-ing Mouse", "Finish the maze without falling into the slide holes.", 3, "mouseMG2_gold");
                    break;

                default:
                    // Unlisted types still get a helper, using the enum name as both title and
                    // description, level 1 and an empty resource name.
                    newHelper = new AchievementTypeHelper(type.ToString(), type.ToString(), 1, string.Empty);
                    break;
            }

            cachedAchievements.Add(type, newHelper);

            return newHelper;
        }
    }
}
