/*
 * Copies a level's table-border, table and floor sprites onto this object's three renderers
 * whenever UpdateGraphics is called with that level.
 */
using UnityEngine;

public class TableGraphics : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private SpriteRenderer tableBorders;
    [SerializeField] private SpriteRenderer table;
    [SerializeField] private SpriteRenderer floor;

    public void UpdateGraphics(LevelData level)
    {
        tableBorders.sprite = level.tableBordersTexture;
        table.sprite = level.tableTexture;
        floor.sprite = level.floorTexture;
    }
}
