/*
 * Keeps every saved profile as one list, written with BinaryFormatter to a single file under the
 * app's persistent data folder. Each public call first reloads the list from disk, then reads or
 * changes it and writes the whole list back. Loading also moves profiles from an older file name
 * to the current one. When neither file exists, it falls back to a fixed older app data path.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace JalmeDex
{
	public class ProfileSaverLoader {
		public const string OLD_SAVE_FILENAME =  "Profile-09-08-15.indigo";
		public const string SAVE_FILENAME =  ".llpsav.data";

		/// <summary>
		/// Starts empty; when no save file is found, a reload leaves it as it was.
		/// </summary>
		private static List<ProfileData> saveProfiles = new List<ProfileData> ();

        private static void SerializeProfileList() {
			
			BinaryFormatter bf = new BinaryFormatter ();
			// File.Create replaces any existing file, so the whole list is rewritten each time.
			FileStream file = File.Create (Application.persistentDataPath + "/" + SAVE_FILENAME);
			bf.Serialize(file, saveProfiles);
			file.Close ();
		}

		private static void DeserializeProfileList (){
			if (File.Exists (Application.persistentDataPath + "/" + OLD_SAVE_FILENAME)) {

				string tempPath = Application.persistentDataPath + "/" + OLD_SAVE_FILENAME;

				BinaryFormatter bf = new BinaryFormatter ();
				FileStream file = File.Open (tempPath, FileMode.Open);
				saveProfiles = (List<ProfileData>)bf.Deserialize (file);
				file.Close ();
				
				// The old file is deleted and its profiles are written under the current name, so
				// this branch runs only once.
				File.Delete (tempPath);
				SerializeProfileList ();
			
			} else if (File.Exists (Application.persistentDataPath + "/" + SAVE_FILENAME)) {
	
				BinaryFormatter bf = new BinaryFormatter ();
				FileStream file = File.Open (Application.persistentDataPath + "/" + SAVE_FILENAME, FileMode.Open);
				saveProfiles = (List<ProfileData>)bf.Deserialize (file);
				file.Close ();
			
			} else {
                Debug.Log("[ProfileSaverLoader] No Profile Data found.");
                // OLD Location
                string oldLocation = "/data/data/" + Application.bundleIdentifier + "/files/.llpsav.data";
                if (File.Exists(oldLocation)) {
                    Debug.Log("[ProfileSaverLoader] Old file path exists.");
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Open(oldLocation, FileMode.Open);
                    saveProfiles = (List<ProfileData>)bf.Deserialize(file);
                    file.Close();
                } else {
                    Debug.Log("[ProfileSaverLoader] Old file path does NOT exist.");
                }
			}
		}

		public static ProfileData GetProfileDataAt (int profileNum)
		{
			DeserializeProfileList ();
			// Find returns null when no profile has that number.
			return saveProfiles.Find (x => x.profileNumber == profileNum);
		}

		public static List<ProfileData> GetProfileList()
		{	
			DeserializeProfileList ();
			return saveProfiles;
		}

		public static int GetAvailableProfileNum()
		{
			DeserializeProfileList ();
			if(saveProfiles.Count == 0){
				return 0;
			}else{
				// An empty list gives 0. Otherwise the result is the last entry's number plus one,
				// so entries 0, 1, 3 in that order give 4.
				return saveProfiles.Last().profileNumber + 1;
			}

		}
		
		public static void SaveProfileData (ProfileData profileData)
		{
			DeserializeProfileList ();
			if(saveProfiles.Exists(x => x.profileNumber == profileData.profileNumber))
			{
				// Replaces the first profile with the same number at its own position, so list
				// order is kept.
				saveProfiles[saveProfiles.IndexOf (saveProfiles.Find (x => x.profileNumber == profileData.profileNumber))] = profileData;
				SerializeProfileList ();
			}
			else
			{
				// New numbers are appended at the end, and GetAvailableProfileNum reads that last
				// entry.
				saveProfiles.Add(profileData);
				SerializeProfileList();
			}
		}

		public static ProfileData LoadProfileData (int profileNum)
		{	
			DeserializeProfileList();
			// Same lookup as GetProfileDataAt, but this one logs when the number is missing.
			if(saveProfiles.Exists(x => x.profileNumber == profileNum))
			{
				return saveProfiles.Find(x => x.profileNumber == profileNum);
				
			}
			else
			{
				Debug.Log("Non existent profile");
				return null;
			}
		}
		
		public static void ClearProfileAt (int profileNum)
		{
			DeserializeProfileList ();
			ProfileData targetData = saveProfiles.Find(x => x.profileNumber == profileNum);
			if(saveProfiles.Exists(x => x.profileNumber == profileNum))
			{
				// Only the first profile with that number is removed. A missing number leaves the
				// file untouched.
				saveProfiles.Remove(targetData);
				SerializeProfileList();
			}
		}

		private static void DebugLogItemArray(ItemData[] items){
			// Null slots are skipped; every other item logs its ID and amount.
			for(int i = 0; i < items.Length; i++){
				if(items[i] != null){
					Debug.Log (items[i]._itemID + " " + items[i]._itemAmount );
				}
			}
		}

	}
}
