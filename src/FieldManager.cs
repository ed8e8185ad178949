/*
 * Builds a 23 by 33 grid of tile objects and keeps an integer matrix that mirrors which cells are
 * land, marks or free sea. It turns sea regions the player has enclosed into land. Tiles are
 * created once in Start, then optionally seeded with land shapes for the level; the cell at row r
 * and column c is mf[r * m + c]. checkField rebuilds the matrix from tile tags and sea enemy
 * positions, flood-fills each free region, and passes the result to every FieldPiece, the collider
 * manager and the progress display. checkForHoles handles cells skipped when the player moves more
 * than one cell between calls.
 */
using UnityEngine;
using System.Collections;

public class FieldManager : MonoBehaviour
{

    public GameObject tilePrefab;
    public PlayerController field;
    public CollidersManager collider;
    public InitialFieldData ifd;
    public LevelSelect ls;
    public TaskSystem ts;
    /// <summary>
    /// Must equal n * m (23 * 33 = 759); the loops over mf and the row * m + col indexing rely on
    /// it.
    /// </summary>
    int numberOfTiles = 759;
    float distanceBetweenTiles = 1;
    int n = 23; //Rows of tiles
    int m = 33; //Columns of tiles
    GameObject[] mas_field; //fields (columns * rows)
    GameObject[] seaEnemies; //Enemies in the sea
    /// <summary>
    /// Cell codes: 0 is free sea, 3 is land or mark, -1 is a sea enemy cell or a cell whose region
    /// reaches one, and 2 is a cell visited during checkMatrix. The first index is the row, the
    /// second the column.
    /// </summary>
    int[,] matrix = new int[23,33]; // 2d matrix of the current field
    GameObject original; //original field
    GameObject text; //Text with progress and another number
    FieldPiece[] mf; //Fields
    /// <summary>
    /// Number of land cells (value 3 in matrix). checkProgress either recounts it from matrix or
    /// lowers it by one after a hit.
    /// </summary>
    int count; //Count of fields which are free
    bool endlessMode; //Endless mode
    ScoreManager sm;
    /// <summary>
    /// Passed to Display.updateProgress: true for the progress shown after level seeding, false
    /// after a player check.
    /// </summary>
    bool checkOnStart = true; //Check before first checkfield

    void Start()
    {
        // Tiles must exist before mf is built below, and mf must exist before
        // setInitialStateOfField indexes it.
        CreateTiles();
        
        text = GameObject.FindWithTag("Text");
        Display display = GameObject.Find("Text and sprites").GetComponent<Display>();
        endlessMode = display.getMode();

        if (endlessMode)
        {
            // The score manager is looked up only in endless mode, and checkField uses it only in
            // that mode.
            sm = GameObject.Find("Field Controller").GetComponent<ScoreManager>();
        }

        //Get all fields
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < m; j++)
            {
                matrix[i, j] = 0;
            }
        }
        // mas_field holds the tiles in creation order, which the row * m + col indexing needs.
        mf = new FieldPiece[numberOfTiles];
        for(int i = 0; i < numberOfTiles; i++)
        {
            mf[i] = mas_field[i].GetComponent<FieldPiece>();
        }

        // Level seeding runs only when a TaskSystem is assigned.
        if (ts != null)
        {
            setInitialStateOfField();
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Lays tiles out row by row: when i % m == 0 the z offset grows by one and x resets. So i = 0
    /// gets x = 0 and z = 1, i = 32 gets x = 32, and i = 33 starts the second row at z = 2. Row r
    /// therefore sits at z offset -(r + 1) and column c at x offset c.
    /// </summary>
    void CreateTiles() //Creation of field fields
    {
        float x = 0; //Current pos of the field on the x-axis
        float z = 0; //Current pos of the field on the z-axis
        mas_field = new GameObject[numberOfTiles];
        for (int i = 0; i < numberOfTiles; i++)
        {
            x = x + distanceBetweenTiles;
            if(i % m == 0)
            {
                z = z + distanceBetweenTiles;
                x = 0;
            }
            mas_field[i] = Instantiate(tilePrefab, new Vector3(transform.position.x + x, transform.position.y, transform.position.z - z), Quaternion.identity);
        }
        // The template object named "Field" is untagged so that searches for sea tiles leave it
        // out.
        original = GameObject.Find("Field");
        original.tag = "Untagged";
    }

    /// <summary>
    /// Reads the level's template list from InitialFieldData; template i has its corners at
    /// coordsOfTemplates[2i] and [2i + 1]. Each vector's x is a row index and its y a column index.
    /// Every shape writes 3 into matrix and makes the tile land without animation.
    /// </summary>
    void setInitialStateOfField() //Start field from initial data
    {
        int level = ls.getLevelNum();
        // This local count is the number of templates and is separate from the count field.
        int count = ifd.getNumberOfTemplates(level - 1);
        ArrayList templates = ifd.getTemplates(level - 1);
        ArrayList coordsOfTemplates = ifd.getCoordsOfTemplates(level - 1);
        if (count > 0)
        {
            for (int i = 0; i < count; ++i)
            {
                Vector2 coords = (Vector2)coordsOfTemplates[2 * i];
                int x1 = Mathf.RoundToInt(coords.x);
                int z1 = Mathf.RoundToInt(coords.y);
                coords = (Vector2)coordsOfTemplates[2 * i + 1];
                int x2 = Mathf.RoundToInt(coords.x);
                int z2 = Mathf.RoundToInt(coords.y);
                if ((int)templates[i] == 0) //Frame
                {
                    // Frame: only the border cells of the rectangle from (x1, z1) to (x2, z2).
                    for (int j = x1; j <= x2; j++)
                    {
                        for (int g = z1; g <= z2; g++)
                        {
                            if (j == x1 || g == z1 || j == x2 || g == z2)
                            {
                                matrix[j, g] = 3;
                                mf[j * m + g].turnToLandOnStart();
                            }
                        }
                    }
                }
                if ((int)templates[i] == 1) //Square
                {
                    for (int j = x1; j <= x2; j++)
                    {
                        for (int g = z1; g <= z2; g++)
                        {
                            matrix[j, g] = 3;
                            mf[j * m + g].turnToLandOnStart();
                        }
                    }
                }
                // Each row ends one column earlier than the one before: rows 0..2 with columns
                // 0..4 fill columns 0..4, 0..3 and 0..2.
                if ((int)templates[i] == 2) //Pyramid (up left down right)
                {
                    int shift = 0;
                    for (int j = x1; j <= x2; j++)
                    {
                        for (int g = z1; g <= z2 - shift; g++)
                        {
                            matrix[j, g] = 3;
                            mf[j * m + g].turnToLandOnStart();
                        }
                        shift++;
                    }
                }
                if ((int)templates[i] == 3) //Pyramid (down up left right)
                {
                    // Starts x2 - x1 columns short and widens by one column per row: rows 0..2
                    // with columns 0..4 give 0..2, 0..3 and 0..4.
                    int localC = x2 - x1;
                    for (int j = x1; j <= x2; j++)
                    {
                        for (int g = z1; g <= z2 - localC; g++)
                        {
                            matrix[j, g] = 3;
                            mf[j * m + g].turnToLandOnStart();
                        }
                        localC--;
                    }
                }
                if ((int)templates[i] == 4) //Pyramid (down right up left)
                {
                    // Walks rows upward from x2, each row starting one column later: rows 0..2
                    // with columns 0..4 give row 2: 0..4, row 1: 1..4, row 0: 2..4.
                    int shift = 0;
                    for (int j = x2; j >= x1; j--)
                    {
                        for (int g = z1 + shift; g <= z2; g++)
                        {
                            matrix[j, g] = 3;
                            mf[j * m + g].turnToLandOnStart();
                        }
                        shift++;
                    }
                }
                if ((int)templates[i] == 5) //Pyramid (up left right down)
                {
                    // Walks rows upward from x2; localC starts at x2 - x1 and drops by one per
                    // row. Rows 0..2 with columns 0..4 give row 2: 2..4, row 1: 1..4, row 0: 0..4.
                    int localC = x2 - x1;
                    for (int j = x2; j >= x1; j--)
                    {
                        for (int g = z1 + localC; g <= z2; g++)
                        {
                            matrix[j, g] = 3;
                            mf[j * m + g].turnToLandOnStart();
                        }
                        localC--;
                    }
                }
                if ((int)templates[i] == 6) //Cross
                {
                    // localC runs from half the height down through zero to negative values, and
                    // its absolute value trims both sides. Rows 0..4 with columns 0..4 give 2..2,
                    // 1..3, 0..4, 1..3, 2..2.
                    int localC = (x2 - x1) / 2;
                    for (int j = x1; j <= x2; j++)
                    {
                        for (int g = z1 + Mathf.Abs(localC); g <= z2 - Mathf.Abs(localC); g++)
                        {
                            matrix[j, g] = 3;
                            mf[j * m + g].turnToLandOnStart();
                        }
                        localC--;
                    }
                }
            }
            // Colliders and progress are refreshed only when the level has at least one template.
            collider.findColliders(matrix);
            checkOnStart = true;
            checkProgress(false);
        }
    }

    /// <summary>
    /// Starts a landToSea animation on every tile not already named as a sea clone and turns off
    /// all colliders. The matrix is left as it is until the next checkField.
    /// </summary>
    public void clearField() //Delete all lands on the field and make it sea
    {
        collider.disactivateAllColliders();
        for(int i = 0; i < numberOfTiles; i++)
        {
            mf[i].turnToSeaOnStart();
        }
    }

    /// <summary>
    /// Order of steps: clear the previous check's -1 marks, mark sea enemy cells -1, copy tile
    /// states into the other cells, classify every free region, then update colliders, tiles,
    /// score, task attempts, progress and the player. Enemy cells must be -1 before the copy so
    /// get_num does not overwrite them, and the region pass needs the copy done first.
    /// </summary>
    public void checkField() //Creating matrix, finding free cells
    {
        for (int i = 0; i < n; i++) //Matrix of the field 
        {
            for (int j = 0; j < m; j++)
            {
                if (matrix[i, j] == -1)
                {
                    matrix[i, j] = 0;
                }
            }
        }
        seaEnemies = GameObject.FindGameObjectsWithTag("Sea_enemy");
        for(int i = 0; i < seaEnemies.Length; i++)
        {
            // Converts world position to a grid cell: column = floor(x - 3.5), row = floor(26.5 -
            // z). An enemy at x = 5.2, z = 24.9 falls in column 1, row 1.
            int lx = Mathf.FloorToInt(seaEnemies[i].transform.position.x - 3.5f);
            int lz = Mathf.FloorToInt(26.5f - seaEnemies[i].transform.position.z);
            matrix[lz, lx] = -1;
        }
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < m; j++)
            {
                if (matrix[i, j] != -1)
                {
                    matrix[i, j] = mf[i * m + j].get_num();
                }
            }
        }

        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < m; j++)
            {
                // checkMatrix marks the region with 2 and reports whether it touches a -1 cell.
                // fillMatrix then overwrites the region through its 0 and 2 cells, so later cells
                // of the same region are no longer 0 and are skipped.
                if (matrix[i, j] == 0)
                {
                    if (checkMatrix(i, j))
                    {
                        // The region reaches an enemy, so it stays sea.
                        fillMatrix(i, j, -1);
                    }
                    else
                    {
                        // The region is enclosed by land or marks, so it becomes land.
                        fillMatrix(i, j, 3);
                    }                    
                }
            }
        }
        collider.findColliders(matrix);
        // In endless mode changeField returns 1 for each tile newly turned to land, and the sum
        // goes to the score.
        if (endlessMode)
        {
            int numTotal = 0; //Number of fields turned to land
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    numTotal += mf[i * m + j].changeField(matrix[i, j]);
                }
            }
            sm.changeScore(numTotal);
        }
        else
        {
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    mf[i * m + j].changeField(matrix[i, j]);
                }
            }
        }

        if (ts != null)
        {
            ts.incAttempts();
        }

        // Cleared before checkProgress so updateProgress receives false.
        checkOnStart = false;
        checkProgress(false);
        field.changeCheck(false);

        // Increments a persistent counter stored encoded through Encryption; the first check
        // stores 1.
        if (!PlayerPrefs.HasKey("S cut off"))
        {
            PlayerPrefs.SetString("S cut off", Encryption.Encode("1", Encryption.key));
        }
        else
        {
            PlayerPrefs.SetString("S cut off", Encryption.Encode((int.Parse(Encryption.Decode(PlayerPrefs.GetString("S cut off"), Encryption.key)) + 1).ToString(), Encryption.key));
        }
    }
    
    /// <summary>
    /// Depth-first search over neighbouring cells below 1 (0 or -1). It marks each visited cell as
    /// 2 and returns true as soon as a neighbour is -1. Neighbours are tried down, right, up, left,
    /// and once check is true the remaining directions are skipped. Cells marked 2 fail the below-1
    /// test, which ends the recursion.
    /// </summary>
    bool checkMatrix(int i, int j) //Checking for the presence of free cells (not enclosed by land)
    {
        bool check = false;
        matrix[i, j] = 2;
        if (i + 1 < n && matrix[i + 1, j] < 1 && !check)
        {
            if (matrix[i + 1, j] == -1)
            {
                return true;
            }
            if (matrix[i + 1, j] == 0)
            {
                check = checkMatrix(i + 1, j);
            }
        }

        if (j + 1 < m && matrix[i, j + 1] < 1 && !check)
        {
            if(matrix[i,j + 1] == -1)
            {
                return true;
            }
            if (matrix[i, j + 1] == 0)
            {
                check = checkMatrix(i, j + 1);
            }
        }

        if (i - 1 > -1 && matrix[i - 1, j] < 1 && !check)
        {
            if (matrix[i - 1, j] == -1)
            {
                return true;
            }
            if (matrix[i - 1, j] == 0)
            {
                check = checkMatrix(i - 1, j);
            }
        }

        if (j - 1 > -1 && matrix[i, j - 1] < 1 && !check)
        {
            if (matrix[i, j-1] == -1)
            {
                return true;
            }
            if (matrix[i,j-1] == 0)
            {
                check = checkMatrix(i, j - 1);
            }
        }
        return check;
    }

    /// <summary>
    /// Recursive four-way fill: writes value and spreads into every neighbour that is neither 3 nor
    /// -1, so both 0 and 2 cells are covered. Written cells become 3 or -1 and so block any further
    /// spread back into them.
    /// </summary>
    void fillMatrix(int i, int j, int value) //Fill all free cells with value (rekursion)
    {
        matrix[i, j] = value;

        if (i + 1 < n && matrix[i + 1, j] != 3 && matrix[i + 1, j] != -1)
        {
            fillMatrix(i + 1, j, value);
        }

        if (j + 1 < m && matrix[i, j + 1] != 3 && matrix[i, j + 1] != -1)
        {
            fillMatrix(i, j + 1, value);
        }

        if (i - 1 > -1 && matrix[i - 1, j] != 3 && matrix[i - 1, j] != -1)
        {
            fillMatrix(i - 1, j, value);
        }

        if (j - 1 > -1 && matrix[i, j - 1] != 3 && matrix[i, j - 1] != -1)
        {
            fillMatrix(i, j - 1, value);
        }
    }

    void fillMatrix(int i, int j) //Fill all free cells (stack)
    {
        Stack stack = new Stack();
        stack.Push(new Vector2(i, j));
        while(stack.Count != 0)
        {
            Vector2 current = (Vector2)stack.Pop();
            int k = (int)current.y;
            while(k >= 0 && matrix[(int)current.x, k] == 0)
            {
                k--;
            }
            k++;
            bool spanLeft = false;
            bool spanRight = false;
            while(k < m && matrix[(int)current.x, k] == 0)
            {
                matrix[(int)current.x, k] = -2;
                if(!spanLeft && (int)current.x > 0 && matrix[(int)current.x - 1, k] == 0)
                {
                    stack.Push(new Vector2(current.x - 1, k));
                    spanLeft = true;
                }
                else if(spanLeft && (int)current.x > 0 && matrix[(int)current.x - 1, k] != 0)
                {
                    spanLeft = false;
                }
                if (!spanRight && (int)current.x < n - 1 && matrix[(int)current.x + 1, k] == 0)
                {
                    stack.Push(new Vector2(current.x + 1, k));
                    spanRight = true;
                }
                else if (spanRight && (int)current.x < n - 1 && matrix[(int)current.x + 1, k] != 0)
                {
                    spanRight = false;
                }
                k++;
            }
        }
    }

    /// <summary>
    /// coord[0] and coord[1] are inclusive corners, with x as the row and y as the column. With
    /// fullFilling it returns true only if every tile is land, and marks count as not land.
    /// Otherwise it returns true only if no tile is land. A rectangle whose start exceeds its end
    /// checks nothing and returns true.
    /// </summary>
    public bool checkSelectedPart(ArrayList coord, bool fullFilling) //Check selected fields on the script TaskSystem
    {
        Vector2 startCoord = (Vector2)coord[0];
        Vector2 endCoord = (Vector2)coord[1];
        if (fullFilling)
        {
            for (int i = (int)startCoord.x; i <= (int)endCoord.x; i++)
            {
                for (int j = (int)startCoord.y; j <= (int)endCoord.y; j++)
                {
                    if (mf[i * m + j].getState() == 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        else
        {
            for (int i = (int)startCoord.x; i <= (int)endCoord.x; i++)
            {
                for (int j = (int)startCoord.y; j <= (int)endCoord.y; j++)
                {
                    if (mf[i * m + j].getState() == 3)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
    }

    /// <summary>
    /// With afterHit the count drops by one instead of being recounted from matrix. The percentage
    /// uses integer division: 380 land cells give 100 * 380 / 759 = 50.
    /// </summary>
    public void checkProgress(bool afterHit) //Check number of free fields
    {
        if(ts != null)
        {
            ts.checkSelectedZone();
        }
        if (!afterHit)
        {
            count = 0;
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    if(matrix[i, j] == 3)
                    {
                        count++;
                    }
                }
            }
        }
        else
        {
            count--;
        }
        text.GetComponent<Display>().updateProgress(100 * count / numberOfTiles, checkOnStart);
    }

    //Animation of fields
    public void finishAnim() //When level is ended
    {
        // Switches every tile's animator to unscaled time, so tile animations run independently of
        // Time.timeScale.
        for (int i = 0; i < numberOfTiles; i++)
        {
            mf[i].animationOnTheEnd();
        }
    }

    public void normalAnim()
    {
        // Restores the normal, time-scaled animator update.
        for (int i = 0; i < numberOfTiles; i++)
        {
            mf[i].animationNormalMode();
        }
    }

    /// <summary>
    /// Runs only when the player moved at least one world unit on either axis since the previous
    /// point. Both points are converted to grid cells; isPrevEmpty and isCurEmpty stay true when a
    /// point falls outside the grid. A jump of more than one column is handled along row prevZ,
    /// otherwise a jump of more than one row along column prevX. Cells strictly between the points
    /// are turned to land when the current cell is land, otherwise marked via checkPiece.
    /// </summary>
    public void checkForHoles(float prevX, float prevZ, float curX, float curZ) //Checking for free fields from point A to point B of the player
    {
        float lenX = Mathf.Abs(prevX - curX);
        float lenZ = Mathf.Abs(prevZ - curZ);
        if (lenX >= 1 || lenZ >= 1)
        {
            bool isPrevEmpty = true;
            bool isCurEmpty = true;
            prevX = Mathf.FloorToInt(prevX - 3.5f);
            prevZ = Mathf.FloorToInt(26.5f - prevZ);
            if (prevX < m && prevZ < n && prevX >= 0 && prevZ >= 0)
            {
                isPrevEmpty = false;
            }
            curX = Mathf.FloorToInt(curX - 3.5f);
            curZ = Mathf.FloorToInt(26.5f - curZ);
            if (curX < m && curZ < n && curX >= 0 && curZ >= 0)
            {
                isCurEmpty = false;
            }
            if (!isPrevEmpty || !isCurEmpty)
            {
                // The loop bounds cover only cells strictly between the points: prevX = 2 and curX
                // = 6, in either order, visit columns 3, 4 and 5.
                if (Mathf.Abs(prevX - curX) > 1)
                {
                    if (!isPrevEmpty && !isCurEmpty)
                    {
                        FieldPiece prev = mf[(int)(prevZ * m + prevX)];
                        FieldPiece cur = mf[(int)(curZ * m + curX)];
                        // This condition reduces to cur being land, and the next one to cur not
                        // being land, so only one of the two runs. checkField runs if a gap cell
                        // changed or the path started off land.
                        if ((prev.tag == "Land" && cur.tag == "Land") || (prev.tag != "Land" && cur.tag == "Land"))
                        {
                            bool check = false;
                            for (int i = prevX > curX ? (int)curX + 1 : (int)prevX + 1; i < prevX || i < curX; i++)
                            {
                                if (mf[(int)(prevZ * m + i)].tag != "Land")
                                {
                                    mf[(int)(prevZ * m + i)].changeField(3);
                                    check = true;
                                }
                            }
                            if (check || prev.tag != "Land")
                            {
                                checkField();
                            }
                        }
                        if ((prev.tag == "Land" && cur.tag != "Land") || (prev.tag != "Land" && cur.tag != "Land"))
                        {
                            for (int i = prevX > curX ? (int)curX + 1 : (int)prevX + 1; i < prevX || i < curX; i++)
                            {
                                mf[(int)(prevZ * m + i)].checkPiece();
                            }
                        }
                    }
                    // Previous point inside, current outside: skipped cells within columns 0..m-1
                    // become land.
                    if (!isPrevEmpty && isCurEmpty)
                    {
                        bool check = false;
                        for (int i = prevX > curX ? (int)curX + 1 : (int)prevX + 1; i < prevX || i < curX; i++)
                        {
                            if (i >= 0 && i < m && mf[(int)(prevZ * m + i)].tag != "Land")
                            {
                                mf[(int)(prevZ * m + i)].changeField(3);
                                check = true;
                            }
                        }
                        if (check)
                        {
                            checkField();
                        }
                    }
                    // Previous point outside, current inside: if the current cell is land the gap
                    // becomes land, otherwise the gap cells become marks.
                    if (isPrevEmpty && !isCurEmpty)
                    {
                        FieldPiece cur = mf[(int)(curZ * m + curX)];
                        if (cur.tag == "Land")
                        {
                            bool check = false;
                            for (int i = prevX > curX ? (int)curX + 1 : (int)prevX + 1; i < prevX || i < curX; i++)
                            {
                                if (i >= 0 && i < m && mf[(int)(prevZ * m + i)].tag != "Land")
                                {
                                    mf[(int)(prevZ * m + i)].changeField(3);
                                    check = true;
                                }
                            }
                            if (check)
                            {
                                checkField();
                            }
                        }
                        if (cur.tag != "Land")
                        {
                            for (int i = prevX > curX ? (int)curX + 1 : (int)prevX + 1; i < prevX || i < curX; i++)
                            {
                                if (i >= 0 && i < m)
                                {
                                    mf[(int)(prevZ * m + i)].checkPiece();
                                }
                            }
                        }
                    }
                }
                else if (Mathf.Abs(prevZ - curZ) > 1)
                {
                    // Same cases as above, along column prevX and limited to rows 0..n-1.
                    if (!isPrevEmpty && !isCurEmpty)
                    {
                        FieldPiece prev = mf[(int)(prevZ * m + prevX)];
                        FieldPiece cur = mf[(int)(curZ * m + curX)];
                        if ((prev.tag == "Land" && cur.tag == "Land") || (prev.tag != "Land" && cur.tag == "Land"))
                        {
                            bool check = false;
                            for (int i = prevZ > curZ ? (int)curZ + 1 : (int)prevZ + 1; i < prevZ || i < curZ; i++)
                            {
                                if (mf[(int)(i * m + prevX)].tag != "Land")
                                {
                                    mf[(int)(i * m + prevX)].changeField(3);
                                    check = true;
                                }
                            }
                            if (check || prev.tag != "Land")
                            {
                                checkField();
                            }
                        }
                        if ((prev.tag == "Land" && cur.tag != "Land") || (prev.tag != "Land" && cur.tag != "Land"))
                        {
                            for (int i = prevZ > curZ ? (int)curZ + 1 : (int)prevZ + 1; i < prevZ || i < curZ; i++)
                            {
                                mf[(int)(i * m + prevX)].checkPiece();
                            }
                        }
                    }
                    if (!isPrevEmpty && isCurEmpty)
                    {
                        bool check = false;
                        for (int i = prevZ > curZ ? (int)curZ + 1 : (int)prevZ + 1; i < prevZ || i < curZ; i++)
                        {
                            if (i >= 0 && i < n && mf[(int)(i * m + prevX)].tag != "Land")
                            {
                                mf[(int)(i * m + prevX)].changeField(3);
                                check = true;
                            }
                        }
                        if (check)
                        {
                            checkField();
                        }
                    }
                    if (isPrevEmpty && !isCurEmpty)
                    {
                        FieldPiece cur = mf[(int)(curZ * m + curX)];
                        if (cur.tag == "Land")
                        {
                            bool check = false;
                            for (int i = prevZ > curZ ? (int)curZ + 1 : (int)prevZ + 1; i < prevZ || i < curZ; i++)
                            {
                                if (i >= 0 && i < n && mf[(int)(i * m + prevX)].tag != "Land")
                                {
                                    mf[(int)(i * m + prevX)].changeField(3);
                                    check = true;
                                }
                            }
                            if (check)
                            {
                                checkField();
                            }
                        }
                        if (cur.tag != "Land")
                        {
                            for (int i = prevZ > curZ ? (int)curZ + 1 : (int)prevZ + 1; i < prevZ || i < curZ; i++)
                            {
                                if (i >= 0 && i < n)
                                {
                                    mf[(int)(i * m + prevX)].checkPiece();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps a world position to its tile with the same formula as checkField: x = 4.2, z = 26.0
    /// gives column 0, row 0, which is mf[0].
    /// </summary>
    public FieldPiece getPiece(float x, float z)
    {
        int lz;
        int lx;
        lx = Mathf.FloorToInt(x - 3.5f);
        lz = Mathf.FloorToInt(26.5f - z);

        return mf[lz * m + lx];
    }
}
