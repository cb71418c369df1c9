/*
 * Runs a snake minigame inside an OS window on a 13 by 12 grid of dot transforms. gridCollider
 * mirrors the grid with one code per cell: 0 empty, 1 snake body or an eaten target, 2 the live
 * target, 3 a faint ghost, 4 a revealed ghost. Any arrow key starts a round while the window is
 * open, idle and not on a game-over screen. The snake receives this window in Init, and
 * AddColliderAtSnakePos, EatTarget and GameOver are the public steps of a round. Each eaten target
 * lengthens the trail time, shortens the delay and advances a three-target ghost cycle, and the
 * best score is stored in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

public class OSWindowSnake : OSWindow {
    public Transform prefabGridDot;
    public Transform target;
    public Transform prefabGhost;
    
    [HideInInspector]
    public float unit;
    [HideInInspector]
    public float delay;
    
    [HideInInspector]
    public float time;
    
    Transform gridCont;
    
    List<List<Transform>> grid;
    List<Transform> listGhost;
    
    [HideInInspector]
    public List<List<int>> gridCollider;
    
    OSSnake snake;
    SpriteRenderer mainScreen;
    
    /// <summary>
    /// Public, but Init and Reset overwrite both sizes with 13 and 12, so inspector values are
    /// ignored.
    /// </summary>
    public int gridLengthX;
    public int gridLengthY;
    
    [HideInInspector]
    public bool onGame;
    
    int targetX;
    int targetY;
    
    /// <summary>
    /// Counts eaten targets in the ghost cycle; 99 marks a spawned ghost that is waiting to be
    /// revealed.
    /// </summary>
    int ghostTick;
    
    SpriteRenderer lastGhost;
    int lastGhostX;
    int lastGhostY;
    
    int score;
    
    TextMeshPro scoreText;
    TextMeshPro bestText;
    
    /// <summary>
    /// Set by GameOver and cleared only by Reset, so arrow keys cannot restart a round until the
    /// window is shown or hidden again.
    /// </summary>
    bool gameover;
    
    public OSWindowSnake() : base() {

    }

    public override void Init(ComputerOS _os) {
        base.Init(_os);
        unit = 0.1f;
        delay = 0.35f;
        gridLengthX = 13;
        gridLengthY = 12;
        time = 4f;
        ghostTick = 0;
        gridCont = transform.Find("content/GridCont");
        snake = transform.Find("content/Snake").GetComponent<OSSnake>();
        mainScreen = transform.Find("content/Main").GetComponent<SpriteRenderer>();
        scoreText = transform.Find("content/CurrentScore").GetComponent<TextMeshPro>();
        bestText = transform.Find("content/BestScore").GetComponent<TextMeshPro>();
        snake.Init(this);
        DeployGrid();
        
        prefabGhost.gameObject.SetActive(false);
        scoreText.enabled = false;
        bestText.enabled = false;
        
        listGhost = new List<Transform>();
    }
    
    /// <summary>
    /// Builds 13x12 = 156 dot clones; call it only once, because a second call adds another set.
    /// Index i steps along local -Y and j along local -Z, so cell [3][5] sits at (0, -0.3, -0.5).
    /// The prefab is active while cloning and is switched off afterwards, and each clone stays
    /// hidden until StartGame.
    /// </summary>
    public void DeployGrid() {
        prefabGridDot.gameObject.SetActive(true);
        grid = new List<List<Transform>>();
        gridCollider = new List<List<int>>();
        for(int i = 0; i < gridLengthX; i++) {
            grid.Add(new List<Transform>());
            gridCollider.Add(new List<int>());
            for(int j = 0; j < gridLengthY; j++) {
                Transform t = Instantiate(prefabGridDot).transform;
                t.parent = gridCont;
                t.localPosition = new Vector3(0f,i*-unit,j*-unit);
                t.localRotation = Quaternion.Euler(0f,-90f,-90f);
                t.localScale = new Vector3(0.15f,0.15f,0.15f);
                grid[i].Add(t);
                gridCollider[i].Add(0);
                grid[i][j].gameObject.SetActive(false);
            }
        }
        snake.gameObject.SetActive(false);
        prefabGridDot.gameObject.SetActive(false);
        target.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Destroys any ghosts and hides the snake, target and texts. The grid codes are left alone;
    /// StartGame and GameOver reset those.
    /// </summary>
    public void Reset() {
        unit = 0.1f;
        delay = 0.35f;
        gridLengthX = 13;
        gridLengthY = 12;
        time = 4f;
        ghostTick = 0;
        gameover = false;
        snake.trail.Clear();
        snake.gameObject.SetActive(false);
        scoreText.enabled = false;
        bestText.enabled = false;
        target.gameObject.SetActive(false);
        for(int i = 0; i < listGhost.Count; i++) {
            Destroy(listGhost[i].gameObject);
        }
        listGhost = new List<Transform>();
    }
    
    public override void Show() {
        base.Show();
        Reset();
        mainScreen.enabled = true;        
        // GetInt returns 0 when no best score has been saved yet.
        bestText.text = "BEST: "+PlayerPrefs.GetInt("Vignettes_BestScoreSnake");
    }
    
    public override void HideInstant() {
        // Closing the window mid-round ends the round so its score can still be saved.
        if(onGame) {
            GameOver();
        }
        Reset();
        freezeDrag = false;
        base.HideInstant();
    }
    
    /// <summary>
    /// The snake always starts at cell (4,4), which is not marked in gridCollider, and the target
    /// is spawned only after every cell has been zeroed.
    /// </summary>
    public void StartGame() {
        onGame = true;
        freezeDrag = true;
        mainScreen.enabled = false;
        snake.trail.time = time;
        ghostTick = 0;
        scoreText.text = "SCORE: 0";
        bestText.text = "BEST: "+PlayerPrefs.GetInt("Vignettes_BestScoreSnake");
        score = 0;
        listGhost = new List<Transform>();
        for(int i = 0; i < gridLengthX; i++) {            
            for(int j = 0; j < gridLengthY; j++) {
                grid[i][j].gameObject.SetActive(true);
                gridCollider[i][j] = 0;
            }
        }
        snake.gameObject.SetActive(true);
        snake.transform.position = grid[4][4].position;
        snake.currentPosX = 4;
        snake.currentPosY = 4;
        snake.trail.Clear();
        snake.StartGame();
        SpawnTarget();
        scoreText.enabled = true;
        bestText.enabled = true;
        os.RefreshWindowOrder();
    }
    
    /// <summary>
    /// Tries up to 50 random cells for a 0. If all of them miss, the last cell drawn is used
    /// whatever its code and then overwritten with 2.
    /// </summary>
    public void SpawnTarget() {
        target.gameObject.SetActive(true);
        bool out1 = false;
        int tick = 0;
        int x = 2;
        int y = 2;
        while(!out1 && tick < 50) {
            x = Random.Range(0,gridLengthX);
            y = Random.Range(0,gridLengthY);
            if(gridCollider[x][y] == 0) {
                out1 = true;
            }
            tick++;
        }
        target.position = grid[x][y].transform.position;
        target.localRotation = Quaternion.Euler(0f,90f,0f);
        target.localScale = new Vector3(0.35f,0.35f,0.35f);
        // The scale is set to 0.35, raised to 0.42, and then tweened back to 0.35 over 0.35 s with
        // OutBack, which makes the target pop in.
        target.transform.localScale *= 1.2f;
        target.transform.DOScale(new Vector3(0.35f,0.35f,0.35f),0.35f).SetEase(Ease.OutBack);
        targetX = x;
        targetY = y;
        gridCollider[targetX][targetY] = 2;
    }
    
    public void AddColliderAtSnakePos() {
        StartCoroutine(AnimAddColliderAtSnakePos());
    }
    
    /// <summary>
    /// The cell is captured before the wait because the snake moves on. It is marked only if empty,
    /// so target and ghost codes are never overwritten, and it is cleared after time seconds only
    /// if it still reads 1.
    /// </summary>
    IEnumerator AnimAddColliderAtSnakePos() {
        int xPos = snake.currentPosX;
        int yPos = snake.currentPosY;
        if(gridCollider[snake.currentPosX][snake.currentPosY] == 0) {
            gridCollider[snake.currentPosX][snake.currentPosY] = 1;
        }
        yield return new WaitForSeconds(time);
        if(gridCollider[xPos][yPos] == 1) {
            gridCollider[xPos][yPos] = 0;
        }
    }
    
    public void GameOver() {
        R.get.sound.Get("Computer",3).Stop();
        gameover = true;
        Debug.Log("Score = "+score);
        if(PlayerPrefs.GetInt("Vignettes_BestScoreSnake") < score) {
            Debug.Log("SAVE BEST SCORE");
            PlayerPrefs.SetInt("Vignettes_BestScoreSnake",score);
        }
        onGame = false;
        lastGhost = null;
        // A 999-second trail keeps the final snake visible on the game-over screen.
        snake.trail.time = 999f;
        for(int i = 0; i < gridLengthX; i++) {            
            for(int j = 0; j < gridLengthY; j++) {
                grid[i][j].gameObject.SetActive(false);
                gridCollider[i][j] = 0;
            }
        }
    }
    
    public override void Update() {
        base.Update();
        if(!onGame && open && !gameover) {
            if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.LeftArrow)) {
                StartGame();
            }
        }
    }
    
    /// <summary>
    /// The new target is placed before any ghost, so SpawnGhost avoids it. The ghost cycle goes:
    /// target 1 raises ghostTick to 1; target 2 spawns a faint ghost and sets 99; target 3 reveals
    /// that ghost and resets to 0.
    /// </summary>
    public void EatTarget() {
        R.get.sound.Get("Can",1).Play();
        score++;
        scoreText.text = "SCORE: "+score;
        // The eaten cell keeps code 1 until a body coroutine at that cell clears it.
        gridCollider[targetX][targetY] = 1;
        time += 0.125f;
        delay *= 0.97f;
        snake.trail.time = time;
        SpawnTarget();
        if(ghostTick == 99) {
            ShowLastGhost();
            ghostTick = 0;
        }
        else {
            ghostTick++;
            if(ghostTick >= 2) {
                SpawnGhost();
                ghostTick = 99;
            }
        }
    }
    
    /// <summary>
    /// Tries up to 75 random cells for a 0 and falls back to the last one drawn. The prefab is
    /// switched on just long enough for the clone to start active. The clone shares the snake's
    /// parent and the dots' sorting layer, and it is logged as the ghost that ShowLastGhost
    /// reveals.
    /// </summary>
    public void SpawnGhost() {
        ghostTick = 0;
        prefabGhost.gameObject.SetActive(true);
        bool out1 = false;
        int tick = 0;
        int x = 2;
        int y = 2;
        while(!out1 && tick < 75) {
            x = Random.Range(0,gridLengthX);
            y = Random.Range(0,gridLengthY);
            if(gridCollider[x][y] == 0) {
                out1 = true;
            }
            tick++;
        }
        
        
        SpriteRenderer t = Instantiate(prefabGhost).transform.GetComponent<SpriteRenderer>();
        t.transform.parent = snake.transform.parent;
        t.transform.position = grid[x][y].transform.position;
        t.transform.localRotation = Quaternion.Euler(0f,90f,90f);
        t.transform.localScale = new Vector3(0.16f,0.16f,0.16f);
        t.sortingLayerName = grid[0][0].GetComponent<SpriteRenderer>().sortingLayerName;
        gridCollider[x][y] = 3;
        listGhost.Add(t.transform);
        prefabGhost.gameObject.SetActive(false);
        lastGhost = t;
        lastGhostX = x;
        lastGhostY = y;
        t.SetAlpha(0.3f);
    }
    
    /// <summary>
    /// Does nothing once GameOver has cleared lastGhost. Otherwise it pops the ghost to 1.3x,
    /// tweens it back to 0.16, makes it opaque and marks its cell 4.
    /// </summary>
    public void ShowLastGhost() {
        if(lastGhost != null) {
            lastGhost.transform.localScale *= 1.3f;
            lastGhost.transform.DOScale(new Vector3(0.16f,0.16f,0.16f),0.35f).SetEase(Ease.OutBack);
            lastGhost.SetAlpha(1f);
            gridCollider[lastGhostX][lastGhostY] = 4;
        }
    }
}
