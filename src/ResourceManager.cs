/*
 * Holds the item sprite array given to Assign, keeping that same array rather than a copy.
 */
using UnityEngine;

public class ResourceManager : SingletonBehaviour<ResourceManager> {
    private Sprite[] itemSprites;

    public Sprite[] ItemSprites {
        get {
            return itemSprites;
        }
    }

    public void Assign(Sprite[] itemSprites) {
        this.itemSprites = itemSprites;
    }
}
