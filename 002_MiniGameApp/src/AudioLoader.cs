using UnityEngine;

[System.Serializable]
public class BGMClip
{
    public AudioClip clip;
    public BGMType type;
}

public class AudioLoader : MonoBehaviour
{    
    /// <summary>
    /// The BGMs.
    /// </summary>
    public BGMClip[] bgms;
    /// <summary>
    /// SFXs outside of the main canvas.
    /// </summary>
    public AudioClip[] common;

    /// <summary>
    /// The first loader to wake stays the instance; later ones are ignored.
    /// </summary>
    private static AudioLoader __instance;

    void Awake()
    {
        if (__instance != null)
        {
            return;
        }
        __instance = this;
    }

    /// <summary>
    /// Gets the BGM associated with the given type.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public AudioClip GetBGM(BGMType type)
    {
        for (int i = 0; i < bgms.Length; i++)
        {
            if (bgms[i].type == type)
            {
                return bgms[i].clip;
            }
        }
        return null;
    }

    /// <summary>
    /// This loads the given AudioClip in this AudioLoader.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AudioClip GetClip(string name)
    {
        for (int i = 0; i < common.Length; i++)
        {
            if (common[i].name == name)
            {
                return common[i];
            }
        }
        return null;
    }

    public static AudioLoader GetInstance()
    {
        return __instance;
    }
}
