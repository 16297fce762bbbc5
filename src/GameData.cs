/*
 * Holds shared settings and the current customization choices in one lazily created instance.
 * GetInstance builds it on first use and runs Init, which clears the story-shown flag, and later
 * calls return that same object. The members are plain property wrappers over private fields, with
 * no checks on the values set.
 */
using UnityEngine;
using DG.Tweening;

public class GameData
{
    private static GameData m_gameData;

    /// <summary>
    /// Music is off by default when running in the macOS editor and on for every other platform;
    /// isGrey uses the same test but is static.
    /// </summary>
    public bool music_on = (Application.platform == RuntimePlatform.OSXEditor?false:true);

    public static bool isGrey = (Application.platform == RuntimePlatform.OSXEditor ? false : true);

    public static bool encrypt = true;

    private bool isAutoEnterShow;

    public Sequence express_seq;

    /// <summary>
    /// Customization indices start at 1, not 0.
    /// </summary>
    private int hairStyle = 1;

    private int hairColor = 1;

    private int longHairStyle = 1;

    private int shaveType = 1;

    private int shaveColor = 1;

    private int modelId = 1;

    private bool isDragOne;

    private bool isUIDrag;

    public SpriteDrag m_drag;

    private bool hasShowStory = false;

    public static GameData GetInstance()
    {
        // The null check lets Init run only on the instance's first request.
        if (m_gameData == null)
        {
            m_gameData = new GameData();
            m_gameData.Init();
        }

        return m_gameData;
    }

    protected void Init()
    {
        hasShowStory = false;
    }

    public bool HasShowStory
    {
        get
        {
            return hasShowStory;
        }
        set
        {
            hasShowStory = value;
        }
    }

    public bool IsUIDrag
    {
        get
        {
            return isUIDrag;
        }
        set
        {
            isUIDrag = value;
        }
    }

    public bool IsDragOne
    {
        get
        {
            return isDragOne;
        }
        set
        {
            isDragOne = value;
        }
    }

    public int ModelId
    {
        get
        {
            return modelId;
        }
        set
        {
            modelId = value;
        }
    }

    public int ShaveColor
    {
        get
        {
            return shaveColor;
        }
        set
        {
            shaveColor = value;
        }
    }

    public int LongHairStyle
    {
        get
        {
            return longHairStyle;
        }
        set
        {
            longHairStyle = value;
        }
    }

    public int HairStyle
    {
        get
        {
            return hairStyle;
        }
        set
        {
            hairStyle = value;
        }
    }

    public int HairColor
    {
        get
        {
            return hairColor;
        }
        set
        {
            hairColor = value;
        }
    }

    public int ShaveType
    {
        get
        {
            return shaveType;
        }
        set
        {
            shaveType = value;
        }
    }

    /// <summary>
    /// This property reads and writes isAutoEnterShow, despite the differing name.
    /// </summary>
    public bool isAutoGoShow
    {
        get
        {
            return isAutoEnterShow;
        }
        set
        {
            isAutoEnterShow = value;
        }
    }
}
