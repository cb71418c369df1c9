using UnityEngine;
using System.Collections;
using DG.Tweening;

// Head of the snake of the OS snake game: steps on the window's grid, steered with the arrow keys
public class OSSnake : MonoBehaviour {
    [HideInInspector]
    public int currentPosX;
    [HideInInspector]
    public int currentPosY;
    [HideInInspector]
    public TrailRenderer trail;

    OSWindowSnake window;
    Transform gridCont;

    // step on the grid: X goes down the rows, Y goes left along a row (grid dot [i][j] is at (0, -i*unit, -j*unit) in GridCont)
    int dirX;
    int dirY;
    int nextDirX;
    int nextDirY;

    public void Init(OSWindowSnake _window) {
        window = _window;
        trail = GetComponent<TrailRenderer>();
        gridCont = transform.parent.Find("GridCont");
    }

    public void StartGame() {
        DOTween.Kill(this, false);
        StopAllCoroutines();
        dirX = 0;
        dirY = 0;
        nextDirX = 0;
        nextDirY = -1;
        // the arrow that started the game gives the first direction
        ReadArrows();
        R.get.sound.Get("Computer",3).Play();
        window.AddColliderAtSnakePos();
        StartCoroutine(Move());
    }

    void Update() {
        if(window.onGame) {
            ReadArrows();
        }
    }

    void ReadArrows() {
        if(Input.GetKeyDown(KeyCode.UpArrow)) Turn(-1, 0);
        else if(Input.GetKeyDown(KeyCode.DownArrow)) Turn(1, 0);
        else if(Input.GetKeyDown(KeyCode.LeftArrow)) Turn(0, 1);
        else if(Input.GetKeyDown(KeyCode.RightArrow)) Turn(0, -1);
    }

    // no half turn onto its own trail
    void Turn(int x, int y) {
        if(x == -dirX && y == -dirY) return;
        nextDirX = x;
        nextDirY = y;
    }

    IEnumerator Move() {
        while(window.onGame) {
            yield return new WaitForSeconds(window.delay);
            if(window.onGame) {
                Step();
            }
        }
    }

    // one cell forward: a wall, the trail (1) or a shown ghost (4) ends the game, the target (2) is eaten
    public void Step() {
        dirX = nextDirX;
        dirY = nextDirY;
        int x = currentPosX + dirX;
        int y = currentPosY + dirY;
        if(x < 0 || x >= window.gridLengthX || y < 0 || y >= window.gridLengthY || window.gridCollider[x][y] == 1 || window.gridCollider[x][y] == 4) {
            window.GameOver();
            return;
        }
        currentPosX = x;
        currentPosY = y;
        transform.DOMove(gridCont.TransformPoint(new Vector3(0f, -x * window.unit, -y * window.unit)), window.delay).SetEase(Ease.Linear).SetId(this);
        if(window.gridCollider[x][y] == 2) {
            window.EatTarget();
        }
        window.AddColliderAtSnakePos();
    }
}
