/*
 * Creates GameItem components under a parent object from either a plain item id or a packed value
 * holding an id and a use count.
 */
using UnityEngine;

public class GameItemFactory : Singleton<GameItemFactory>
{
    public static GameItemFactory Instance
    {
        get { return (GameItemFactory)Singleton<GameItemFactory>.mInstance; }
        set { Singleton<GameItemFactory>.mInstance = value; }
    }

    void Awake()
    {

    }

    /// <summary>
    /// Adds a child under parent and a GameItem on it; when the id does not resolve, an error is
    /// logged and the item is still returned without its uses or descriptive name set.
    /// </summary>
    public GameItem CreateNewGameItem(GameObject parent, int gameItemID)
    {
        GameObject go = NGUITools.AddChild(parent);
        if (go == null)
        {
            Debug.LogError("Failed to instantiate game item");
            return null;
        }

        GameItem item = go.AddComponent<GameItem>();
        if(item == null)
        {
            Debug.LogWarning("Failed to add GameItem component to gameObject");
            return item;
        }

        if (item.SetBaseItem(gameItemID) == true)
        {
            item.usesRemaining = item.baseItem.numUses;
            item.transform.name = item.baseItem.itemType.ToString() + "_" + item.baseItem.NameOrKey;
        }
        else
        {
            Debug.LogError("Can't resolve the ID of " + gameItemID);
        }

        return item;
    }

    public GameItem CreateItem(GameObject parent, int data)
    {
        if (data <= 0)
        {
            return null;
        }

        // The high 16 bits hold the item id and the low 16 bits the uses: data 327683 gives id 5,
        // shifting back gives 327680, so uses are 3. Zero or negative data yields no item.
        int typeID = data >> 16;
        int bitshift = typeID << 16;

        GameItem gameItem = CreateNewGameItem(parent, typeID);
        // Replaces the default uses that CreateNewGameItem copied from numUses.
        gameItem.usesRemaining = data - bitshift;
        return gameItem;
    }
}
