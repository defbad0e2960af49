/*
 * An editor context-menu tool that saves the LevelData on each child into a JSON array file and
 * loads it back onto the children by position. Save leaves a null slot for any child without
 * LevelData. Load adds a LevelData where one is missing and copies the five fields from each
 * non-null slot.
 */
using UnityEngine;
using Newtonsoft.Json;

public class LevelDataCopy : MonoBehaviour
{
    [ContextMenu("Save")]
    void Save()
    {
        // The array is sized to the child count, so slot i always belongs to child i.
        LevelDataSerializable[] arr = new LevelDataSerializable[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            LevelData levelData = transform.GetChild(i).GetComponent<LevelData>();
            if(levelData)
            {
                arr[i] = new LevelDataSerializable
                {
                    levelDataForMenu = levelData.levelDataForMenu,
                    tries = levelData.tries,
                    potTypes = levelData.potTypes,
                    starsScores = levelData.starsScores,
                    whiteBallPos = levelData.whiteBallPos,
                };
            }
        }

        // StreamWriter overwrites any existing file, and the using block flushes and closes it.
        using (System.IO.StreamWriter file = new System.IO.StreamWriter("Assets/Resources/LevelCopy.json"))
        {
            file.Write(JsonConvert.SerializeObject(arr));
        }
    }

    [ContextMenu("Load")]
    void Load()
    {
        LevelDataSerializable[] arr;

        using (System.IO.StreamReader file = new System.IO.StreamReader("Assets/Resources/LevelCopy.json"))
        {
            arr = JsonConvert.DeserializeObject<LevelDataSerializable[]>(file.ReadToEnd());
        }

        // Children are matched by array position, so GetChild throws if the file has more entries
        // than there are children. Children beyond the array length are left untouched.
        for (int i = 0; i < arr.Length; i++)
        {
            LevelData levelData = transform.GetChild(i).GetComponent<LevelData>();
            // A child without LevelData gets one; a null slot, saved from such a child, is skipped.
            if (levelData == null) levelData = transform.GetChild(i).gameObject.AddComponent<LevelData>();

            if (levelData && arr[i] != null)
            {
                levelData.levelDataForMenu = arr[i].levelDataForMenu;
                levelData.tries = arr[i].tries;
                levelData.potTypes = arr[i].potTypes;
                levelData.starsScores = arr[i].starsScores;
                levelData.whiteBallPos = arr[i].whiteBallPos;
            }
        }
    }

    void Update()
    {

    }
}
