using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Builds a random track from section prefabs, fills their spawn points and lines the background
/// with walls.
/// </summary>
public class TrackGenerator : MonoBehaviour
{
    public Transform wallInstancesParent;

    public GameObject[] walls;

    /// <summary>
    /// The instantiate patterns for the Track.
    /// </summary>
    public GameObject[] obstacleGroups;
    
    public GameObject[] powerupGroups;

    /// <summary>
    /// The track section paths (from Resources). Use the names of the folder containing the track sections.
    /// </summary>
    public string[] trackSectionPaths;

    /// <summary>
    /// A pool of track sections that are grouped by length.
    /// </summary>
    TrackSectionPool[] trackSectionPools;

    /// <summary>
    /// The unit length of a track section.
    /// </summary>
    public float trackUnitLength = 23.0f;

    /// <summary>
    /// The maximum length of the track.
    /// </summary>
    public int maxTrackLength = 10;


    /// <summary>
    /// The x value of the first track position.
    /// </summary>
    public float startTrackX = 10.0f;
    
    public float wallLength = 14.98f;
    public float wallStartX = -10f;
    public float wallStartY = 6.43f;
    public float wallScale = 1.5f;
    public float maxPositionX = 320;

    void Start()
    {
        //initialize the pool of track sections
        //they are grouped by length, so no changes are needed to the track generating algorithm whenever you add new track sections
        trackSectionPools = new TrackSectionPool[trackSectionPaths.Length];
        for (int i = 0; i < trackSectionPools.Length; ++i)
        {
            // Pool i holds sections of length i + 1, so folder order in trackSectionPaths sets the
            // length: first folder length 1, second length 2, and so on.
            trackSectionPools[i] = new TrackSectionPool(i + 1, Resources.LoadAll<GameObject>(trackSectionPaths[i]));
        }

        GenerateTrack();
    }

    /// <summary>
    /// Generates the track.
    /// </summary>
    void GenerateTrack()
    {
        List<TrackSectionPool> tempPools = trackSectionPools.ToList();
        List<TrackSection> trackList = new List<TrackSection>();

        //Get the track sections that will form the track
        int currentLength = 0;
        // Sections are chained until their unit lengths reach maxTrackLength; for 10 the mix might
        // be 3 + 3 + 2 + 2.
        while (currentLength < maxTrackLength)
        {
            int lengthLeft = maxTrackLength - currentLength;

            //this will get rid of track sections with too long length
            for (int i = 0; i < trackSectionPools.Length; ++i)
            {
                foreach (TrackSectionPool tp in tempPools)
                {
                    if (tp.trackSectionLength > lengthLeft)
                    {
                        // Removal is permanent, since the remaining length only shrinks.
                        tempPools.Remove(tp);
                        break;
                    }
                }
            }
            // If no pool is left, tempPools is empty and the indexing below throws.
            int index = UnityEngine.Random.Range(0, tempPools.Count);
            trackList.Add(new TrackSection(tempPools[index].trackSectionLength, tempPools[index].trackSections[UnityEngine.Random.Range(0, tempPools[index].trackSections.Length)]));

            currentLength += tempPools[index].trackSectionLength;
        }

        //Instantiate all the track sections so that they can form the track
        float xPos = startTrackX;
        for (int i = 0; i < trackList.Count; ++i)
        {
            GameObject track = Instantiate(trackList[i].trackSection, new Vector2(xPos, 0.0f), Quaternion.identity) as GameObject;
            // Each section is placed after the previous one: with unit 23 and start 10, a length-2
            // section at 10 puts the next at 56.
            xPos += trackUnitLength * trackList[i].trackSectionLength;

            // Sections may lack either spawn-point child; each absent one is skipped.
            Transform powerUpSpawnPoints = track.transform.Find("PowerupSpawnPoints");
            //spawn the powerup groups on all Powerup Spawn Points that is inside the track
            if (powerUpSpawnPoints != null)
            {
                foreach (Transform tr in powerUpSpawnPoints)
                {
                    // One random powerup group per point, parented to it so it is removed along
                    // with the section.
                    GameObject powerup = Instantiate(powerupGroups[UnityEngine.Random.Range(0, powerupGroups.Length)], tr.transform.position, Quaternion.identity) as GameObject;
                    powerup.transform.parent = tr;
                }
            }

            Transform obstacleSpawnPoints = track.transform.Find("ObstacleSpawnPoints");
            //spawn the obstacle groups on all Obstacle Spawn Points that is inside the track
            if (obstacleSpawnPoints != null)
            {
                foreach (Transform tr in obstacleSpawnPoints)
                {
                    GameObject obstacle = Instantiate(obstacleGroups[UnityEngine.Random.Range(0, obstacleGroups.Length)], tr.transform.position, Quaternion.identity) as GameObject;
                    obstacle.transform.parent = tr;
                }
            }

            // Parenting happens after spawning, once the section is in place.
            track.transform.parent = transform;
        }


        SpawnWalls();
    }

    void SpawnWalls(){
        if(walls.Length > 0){
            // Walls begin one length in and repeat at wallLength steps while below maxPositionX;
            // with 14.98 and 320 that gives 21 walls.
            float currX = wallLength;
            while(currX < maxPositionX){
                var wall = Instantiate(walls[UnityEngine.Random.Range(0, walls.Length)],
                    Vector2.zero,
                    Quaternion.identity) as GameObject;
                wall.transform.SetParent(wallInstancesParent);
                // Local position under wallInstancesParent, shifted by wallStartX.
                wall.transform.localPosition = new Vector2(wallStartX + currX, wallStartY);
                wall.transform.localScale = Vector3.one * wallScale;
                currX += wallLength;
            }
        }
    }


    #region Private Struct & Structs

    //a section of the track, composed of the actual track prefab and its length
    struct TrackSection
    {
        public int trackSectionLength;
        public GameObject trackSection;

        public TrackSection(int length, GameObject trackSection)
        {
            this.trackSectionLength = length;
            this.trackSection = trackSection;
        }
    }

    //a pool of track sections with the same length
    //when generating track, one is randomly chosen from this
    [System.Serializable]
    struct TrackSectionPool
    {
        public int trackSectionLength;
        public GameObject[] trackSections;

        public TrackSectionPool(int _length, GameObject[] _trackSections)
        {
            this.trackSectionLength = _length;
            this.trackSections = _trackSections;
        }
    }

    #endregion
}
