/*
 * Builds a grid of 23 rows by 33 columns of tile colliders from a prefab in Awake and caches their
 * Collider components in row-major order. Callers can set every tile's layer from a cell matrix,
 * reset all tiles, or fetch the tile under a world x, z position.
 */
using UnityEngine;

public class CollidersManager : MonoBehaviour {

    public GameObject tilePrefab;
    private int tilesPerRow = 33;
    private int numberOfTiles = 759; // 23x33
    private float distanceBetweenTiles = 1f;
    
    private GameObject[] mas_collider;
    private Collider[] col;
    private GameObject original;

    private int n = 23;//строки
    private int m = 33;//столбцы

    void Awake() {
        CreateCollider();
        col = new Collider[numberOfTiles];
        for (int x = 0; x < numberOfTiles; x++) {
            col[x] = mas_collider[x].GetComponent<Collider>();
        }
    }
    
    void CreateCollider() {
        float x = 0f,
            z = 0f;
        // Tiles are kept in creation order, so cell (i, j) is tile i * 33 + j.
        mas_collider = new GameObject[numberOfTiles];

        for (int i = 0; i < numberOfTiles; i++) {
            // The first tile already triggers the row step, so row r sits at z offset −(r+1) and
            // column c at x offset c; for example, tile 34 is row 1, column 1, at +1, −2.
            x += distanceBetweenTiles;

            if (i % tilesPerRow == 0) {
                z += distanceBetweenTiles;
                x = 0f;
            }
            mas_collider[i] = Instantiate(tilePrefab, new Vector3(transform.position.x + x, transform.position.y, transform.position.z - z), Quaternion.identity);
        }

        original = GameObject.Find("Original collider");
        // The template is untagged so that no tag search takes it for a grid tile.
        original.tag = "Untagged";
    }

    public void findColliders(int[,] matrix) {
        //Вытаскиваем коллайдер
        for (int i = 0; i < n; i++) {
            for (int j = 0; j < m; j++) {
                // matrix must be at least 23 by 33; each value goes to the tile at the same row
                // and column.
                col[i * m + j].activateCollider(matrix[i, j]);
            }
        }
    }

    public Collider getCollider(float x, float z) {
        // The formula assumes column 0 spans x 3.5–4.5 and row 0 spans z 25.5–26.5. For example, x
        // 10.2 and z 20.1 give column 6, row 6, tile 204. Positions off the grid yield an index
        // outside col.
        int j = Mathf.FloorToInt(x - 3.5f),
		    i = Mathf.FloorToInt(26.5f - z);

		return col[i * m + j];
    }

    public void disactivateAllColliders() {
        for (int i = 0; i < n; i++) {
            for (int j = 0; j < m; j++) {
                col[i * m + j].activateCollider(0);
            }
        }
    }
}
