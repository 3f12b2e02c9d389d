/*
 * Drives the player ball. Each tap turns it to the next direction TileManager has queued, the ball
 * keeps moving at a set speed while over ground, and the game ends once it drops below zero
 * height. Update reads ground contact and taps and sets the velocity. FixedUpdate checks for the
 * fall and applies any pending rotation, and LateUpdate keeps the shadow under the ball.
 * GameController events reset the speed when play starts and begin a single slow speed-up once
 * points reach 20. Nothing moves in the game-over, main-menu or tutorial states, though the
 * downward push in the air still applies outside game over.
 */
using UnityEngine;
using DG.Tweening;

public class SphereController : MonoBehaviour
{
    /// <summary>
    /// None has no case in the turn switches, so dequeuing it leaves movingDirection unchanged.
    /// </summary>
    public enum Direction { Left, Forward, Right, Back, None };

    public static SphereController Instance { get; private set; }

    public float speed;
    /// <summary>
    /// The inspector speed is captured in Awake and restored when each game starts.
    /// </summary>
    private float startSpeed;
    public GameObject shadow;

    private Rigidbody myRigidbody;
    private Direction currentDirection;

    Vector3 movingDirection;

    public ParticleSystem[] splashParticles;


    private void OnEnable()
    {
        GameController.OnGamePlay += OnGamePlay;
        GameController.OnPointsChanged += GameController_OnPointsChanged;
    }

    private void OnDisable()
    {
        GameController.OnGamePlay -= OnGamePlay;
        GameController.OnPointsChanged -= GameController_OnPointsChanged;
    }

    private bool speedingUp = false;

    /// <summary>
    /// Runs at most once per game. From 20 points, the speed is tweened to 1.444 times the start
    /// value over 400 seconds, for example from 5 to about 7.22.
    /// </summary>
    private void GameController_OnPointsChanged()
    {
        if (GameController.Instance.points >= 20 && !speedingUp)
        {
            speedingUp = true;

            DOTween.To(() => speed, (float pNewValue) => speed = pNewValue, startSpeed * 1.444f, 400);
        }
    }

    private void OnGamePlay()
    {
        speed = startSpeed;
        speedingUp = false;
    }

    /// <summary>
    /// The ball material is loaded from Resources under Balls/, named by the equipped skin id, and
    /// an explicit render queue is set on it. startSpeed is read here, before any tween touches
    /// speed.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
            Instance = this;
        foreach (var item in splashParticles)
        {
            item.Stop();
        }


        Material mat = Resources.Load<Material>("Balls/" + SoomlaStart.GetCurrentSkinID());

        this.GetComponent<Renderer>().material = mat;

        startSpeed = speed;

        GetComponent<Renderer>().material.renderQueue = 2222;

    }

    // Use this for initialization
    void Start()
    {
        myRigidbody = this.GetComponentInChildren<Rigidbody>();
        myRigidbody.velocity = Vector3.zero;
        currentDirection = Direction.Forward;
        movingDirection = Vector3.forward;
    }

    bool grounded = false;

    public LayerMask groundLayer;
    /// <summary>
    /// Casts one unit straight down against groundLayer only. Anything else under the ball counts
    /// as air.
    /// </summary>
    private bool Grounded()
    {
        return Physics.Raycast(this.transform.position, Vector3.down, 1f, groundLayer);
    }

    bool changeDir = false;

    /// <summary>
    /// Off the ground, outside game over, the ball gains one unit per second of downward velocity
    /// every frame. Only taps that begin this frame turn the ball, and none do while the game waits
    /// for its start tap. While the ball is grounded its velocity is overwritten each frame, so
    /// speed changes take effect at once and every other component, vertical included, is reset.
    /// </summary>
    void Update()
    {
        grounded = Grounded();

        if (!grounded)
        {
            if (GameController.Instance.Gamestate != GameStates.GameOver)
            {
                myRigidbody.AddForce(Vector3.down, ForceMode.VelocityChange);
            }
        }

        if (GameController.Instance.Gamestate == GameStates.GameOver || GameController.Instance.Gamestate == GameStates.MainMenu || GameController.Instance.Gamestate == GameStates.Tutorial)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    if (!GameController.Instance.tapToStart)
                    {
                        ChangeDirectionOneTap();
                    }
                }
            }
        }

        //	MOVEMENT

        if (grounded)
        {
            myRigidbody.velocity = movingDirection * speed;
        }

    }

    /// <summary>
    /// Runs after the frame's movement and keeps the shadow at the ball's x and z, just above
    /// height zero.
    /// </summary>
    void LateUpdate()
    {
        shadow.transform.position = new Vector3(transform.position.x, 0.01f, transform.position.z);
    }

    void FixedUpdate()
    {
        if (GameController.Instance.Gamestate == GameStates.GameOver || GameController.Instance.Gamestate == GameStates.MainMenu || GameController.Instance.Gamestate == GameStates.Tutorial)
        {
            return;
        }


        // Falling below height zero hides the shadow, plays every splash effect at the ball's x
        // and z, and ends the game.
        if (this.transform.position.y < 0)
        {
            shadow.SetActive(false);

            foreach (var item in splashParticles)
            {
                item.transform.position = new Vector3(transform.position.x, 0.2f, transform.position.z);
                item.Play();
            }


            GameController.Instance.GameOver();
        }

        // A turn's requested rotation is applied here in the physics step, so the ball faces its
        // new direction of movement.
        if (changeDir)
        {
            changeDir = false;
            transform.rotation = Quaternion.LookRotation(movingDirection);
        }
    }

    /// <summary>
    /// Example: facing Forward with Forward, Left, Right queued, Forward is dropped and Left is
    /// taken, leaving Right for the next tap. The new velocity is set at once, while the rotation
    /// waits for FixedUpdate through changeDir. A point and a move sound follow every call.
    /// </summary>
    private void ChangeDirectionOneTap()
    {
        Direction dir = currentDirection;

        // Queued directions equal to the current one are skipped, so each tap is a real turn. Once
        // the queue is empty the direction stays the same, but the point and sound still happen.
        if (TileManager.Instance.ballMovingDirections.Count > 0)
        {
            while (dir == currentDirection && TileManager.Instance.ballMovingDirections.Count > 0)
            {
                dir = TileManager.Instance.ballMovingDirections.Dequeue();
            }
        }

        currentDirection = dir;
        switch (currentDirection)
        {
            case Direction.Left:
                movingDirection = Vector3.left;
                break;

            case Direction.Forward:
                movingDirection = Vector3.forward;
                break;

            case Direction.Right:
                movingDirection = Vector3.right;
                break;

            case Direction.Back:
                movingDirection = Vector3.back;
                break;

        }

        changeDir = true;
        myRigidbody.velocity = movingDirection * speed;

        GameController.Instance.PointUp();

        SfxManager.Instance.PlayMove();
    }




    /// <summary>
    /// Turns the current direction a quarter turn to the left, for example Forward to Left.
    /// Velocity is left for Update to set on the next grounded frame, while the point and the sound
    /// come at once.
    /// </summary>
    private void TurnLeft()
    {
        switch (currentDirection)
        {
            case Direction.Left:
                currentDirection = Direction.Back;
                movingDirection = Vector3.back;
                break;

            case Direction.Forward:
                currentDirection = Direction.Left;
                movingDirection = Vector3.left;
                break;

            case Direction.Right:
                currentDirection = Direction.Forward;
                movingDirection = Vector3.forward;
                break;

            case Direction.Back:
                currentDirection = Direction.Right;
                movingDirection = Vector3.right;
                break;
        }

        changeDir = true;

        GameController.Instance.PointUp();

        SfxManager.Instance.PlayMove();
    }

    /// <summary>
    /// Works like TurnLeft but turns a quarter to the right, for example Forward to Right, with the
    /// same deferred velocity and rotation.
    /// </summary>
    private void TurnRight()
    {
        switch (currentDirection)
        {
            case Direction.Left:
                currentDirection = Direction.Forward;
                movingDirection = Vector3.forward;
                break;

            case Direction.Forward:
                currentDirection = Direction.Right;
                movingDirection = Vector3.right;
                break;

            case Direction.Right:
                currentDirection = Direction.Back;
                movingDirection = Vector3.back;
                break;

            case Direction.Back:
                currentDirection = Direction.Left;
                movingDirection = Vector3.left;
                break;
        }

        changeDir = true;

        GameController.Instance.PointUp();

        SfxManager.Instance.PlayMove();
    }

}
