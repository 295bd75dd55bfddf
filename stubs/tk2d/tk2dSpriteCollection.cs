// Stands in for 2D Toolkit's sprite collections: tk2dSpriteCollectionData, tk2dSpriteDefinition,
// tk2dSpriteCollectionSize and tk2dSystem. The art is missing, so a collection is a blank
// placeholder: it holds the definitions it is given (none by default) and knows sprites by name.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
    public string assetName;

    // -1 when there is no sprite of that name.
    public int GetSpriteIdByName(string name)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
            {
                return i;
            }
        }
        return -1;
    }
}

public class tk2dSpriteDefinition
{
    public string name;
    public string sourceTextureGUID;
}

public class tk2dSpriteCollectionSize
{
    public static tk2dSpriteCollectionSize ForTk2dCamera()
    {
        return new tk2dSpriteCollectionSize();
    }
}

public class tk2dSystem
{
    // "1x" or "2x": which resolution of the art to load.
    public static string CurrentPlatform { get; set; }

    // No art is bundled: the resource is a blank placeholder made under that name.
    public static T LoadResourceByName<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
