/*
 * Runs one level of a ball-throwing game: it builds a stack of numbered balls to throw, pins any
 * balls the level places on the wheel, and turns clicks into throws. Start prepares sound, effect
 * prefabs, the optional level tooltip and both ball groups. Update then acts on the shared
 * GlobalConstants flags each frame: it throws while play is on, drops the balls and opens the lose
 * screen on GAME_OVER, or records progress and loads the win screen on LEVEL_WIN. Balls come from
 * and go back to ObjectPool, so they outlive the scene and are reused by the next level.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject whellObject;
    public GameObject ballObject;
    public GameObject levelTextObject;
    public GameObject wheelFreezeBonusObject;
    public GameObject wheelSlowGroup;
    public GUISkin guiSkin;

    /// <summary>
    /// Read from Levels for the current level; it decides how many balls are stacked and the
    /// starting numbers on their labels.
    /// </summary>
    private int throwableBallCount;
    /// <summary>
    /// One and a half ball heights; both the initial stack layout and the shift-up tween use this
    /// spacing.
    /// </summary>
    private float distanceBetweenBalls;
    private float ballMoveUpSpeed = 30;

    /// <summary>
    /// Waiting balls ordered bottom to top; the last element is the one thrown next.
    /// </summary>
    List<GameObject> throwableBalls = new List<GameObject>();
    /// <summary>
    /// Holds the balls pinned at level start plus each ball once it is thrown.
    /// </summary>
    List<GameObject> ballsOnWheelList = new List<GameObject>();

    long moveBallWaitCycle = 5;

    /// <summary>
    /// Earliest Time.time at which another throw is accepted; it stops a click landing while the
    /// stack is still moving up.
    /// </summary>
    float ballThrowableTimeMin = 0.0f;
    bool gameOverInitialized = false;
    /// <summary>
    /// The most recent ball thrown; game over drops it separately because it is no longer in
    /// throwableBalls.
    /// </summary>
    GameObject throwedBall = null;

    float createPopupStartTime = 0;

    public GameObject popupBackgroundObj;
    public GameObject popupTextObj;

    public GameObject gameBackgroundSound;
    public GameObject throwBallSound;
    public GameObject gameOverSound;
    public GameObject gameWinSound;
    bool gameWonSoundPlayed = false;

    bool caroutineRunning = false;

    bool throwBallSoundInited = false;

    /// <summary>
    /// The top ball's start position, taken before any ball moves; moveBallsUp lines the stack up
    /// from this point.
    /// </summary>
    Vector2 topBallInitialPos;

    float gameOverDropBallCountTimeStartTime;

    float ballR;

    void AwakeSound()
    {
        // The sound objects are handed to the static SoundUtils before playback starts, so the
        // background track plays through them.
        SoundUtils.throwBallSound = throwBallSound;
        SoundUtils.gameLoseSound = gameOverSound;
        SoundUtils.gameBackgroundSound = gameBackgroundSound;
        SoundUtils.PlayGameBackGroundSound();

        SoundUtils.gameWinSound = gameWinSound;
    }

    void LoadFXPrefabs()
    {
        // The effects are kept across scenes with DontDestroyOnLoad, and the null checks stop a
        // reloaded scene from making them again.
        if (ObjectPool.ballFXSelf == null)
        {
            GameObject ballFXSelf = (GameObject)Instantiate(Resources.Load("MyPrefabs/ballFX", typeof(GameObject)));
            DontDestroyOnLoad(ballFXSelf);
            ObjectPool.ballFXSelf = ballFXSelf;
        }

        if (ObjectPool.ballFXCollided == null)
        {
            // This is cloned from ballFXSelf, so the block above has to run first.
            GameObject ballFXCollided = (GameObject)Instantiate(ObjectPool.ballFXSelf);
            DontDestroyOnLoad(ballFXCollided);
            ObjectPool.ballFXCollided = ballFXCollided;
        }

        if (ObjectPool.wheelFX == null)
        {
            GameObject wheelFX = (GameObject)Instantiate(Resources.Load("MyPrefabs/WheelFX", typeof(GameObject)));
            DontDestroyOnLoad(wheelFX);
            ObjectPool.wheelFX = wheelFX;
        }


    }

    // Use this for initialization
    void Start()
    {
        AwakeSound();

        LoadFXPrefabs();

        Utils.updateLanguage();

        Utils.PrepareGameStatus();

        Utils.HideUIPopupLevel(popupBackgroundObj, popupTextObj);

        // A value of -1 marks that this level has no tooltip popup.
        createPopupStartTime = -1;
        if (!Utils.isEmptyOrNull(Utils.getTooltipOfLevel(Utils.getCurrentLevel())))
        {
            createPopupStartTime = Time.time;
            Utils.CreateUIPopupLabel(Utils.getTooltipOfLevel(Utils.getCurrentLevel()), popupBackgroundObj, popupTextObj);
        }

        // This must be read before createThrowableBalls moves or stacks anything.
        topBallInitialPos = ballObject.transform.position;

        createThrowableBalls();
        createBallsOnWheel();

        Utils.IgnoreAllCollision(false);

        //---- level display fade out -----
        tk2dTextMesh tMesh = levelTextObject.GetComponent<tk2dTextMesh>();
        tMesh.text = Utils.getTranslation("LEVELINGAME") + Utils.getCurrentLevel();
        tMesh.DOFade(0, GlobalConstants.LEVEL_TEXT_FADE_OUT_TIME_IN_SEC);
        Utils.FadeOutPopupInTime(popupBackgroundObj, popupTextObj);
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();

        if (GlobalConstants.LEVEL_WIN_PROGRESS && !gameWonSoundPlayed)
        {
            gameWonSoundPlayed = true;
            SoundUtils.StopGameBackGroundSound();
            SoundUtils.PlayGameWinSound();
        }

        if (!GlobalConstants.GAME_OVER && !GlobalConstants.LEVEL_WIN)
        {
            if(Input.GetMouseButtonDown(0))
            {
                // A throw needs three things: the click is not on a bonus control, a ball is left,
                // and the cooldown has passed.
                if(!Utils.isClickingOnBonus(wheelFreezeBonusObject, wheelSlowGroup) && throwableBalls.Count>0 && ballThrowableTimeMin<Time.time)
                {
                    // Example: a click at 2.00 s blocks further throws until 2.11 s, which is as
                    // long as the stack tween runs.
                    ballThrowableTimeMin = Time.time + GlobalConstants.BALL_MOVE_UP_TIME_INTERVAL_AS_SEC;

                    if(!throwBallSoundInited && throwBallSound!=null)
                    {
                        throwBallSound.GetComponent<AudioSource>().mute = false;
                        throwBallSoundInited = true;
                    }

                    // The top ball is the last list element, so removing it from the end leaves
                    // the others in bottom-to-top order.
                    throwedBall = throwableBalls[throwableBalls.Count - 1];
                    throwableBalls.RemoveAt(throwableBalls.Count - 1);

                    Rigidbody2D rgbody2D = throwedBall.GetComponent<Rigidbody2D>();
                  
                    rgbody2D.velocity = new Vector2(0, ballMoveUpSpeed);
                    // Continuous detection keeps a ball moving at 30 units a second from passing
                    // through the wheel or the pinned balls between physics steps.
                    rgbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                    // The ball is listed as on the wheel at the moment it is thrown, before it
                    // lands.
                    ballsOnWheelList.Add(throwedBall);
                    // Once the thrown ball has left the list, the remaining balls slide up one
                    // place.
                    moveBallsUp();
                }
            }
            else if(Input.GetKey(KeyCode.Space))
        {
                GlobalConstants.LEVEL_WIN = true;
        }

        }else if (GlobalConstants.GAME_OVER)
        {
            // This only gets a real value on the first game-over frame; after that it stays 0.
            int simulatedFailCount = 0;

            // The block runs once per game over, so the fail count and the analytics event are
            // recorded only one time.
            if (!gameOverInitialized)
            {
                if (throwedBall != null)
                {
                    Rigidbody2D rg = throwedBall.GetComponent<Rigidbody2D>();
                    rg.gravityScale = GlobalConstants.GRAVITY_SCALE;
                    // Collision with the wheel is turned off so the thrown ball falls through it
                    // and does not stick. Unparenting stops it turning with the wheel.
                    Physics2D.IgnoreCollision(whellObject.GetComponent<Collider2D>(), throwedBall.GetComponent<Collider2D>(), true);
                    rg.transform.parent = null;
                }
                dropBalls();

                gameOverInitialized = true;
                gameOverDropBallCountTimeStartTime = Time.time;

                simulatedFailCount = Utils.getFailCount()+1;
                Utils.setFailCount(simulatedFailCount);

                MyAnalytics.insertLose(PlayGamesUtil.Instance.gameSaveEntity.currentLevel);
            }

            // The lose screen loads when the thrown ball is off screen or when
            // GAME_OVER_DROP_BALL_DURATION_IN_SEC has passed since the drop began.
            if (throwedBall!=null && !throwedBall.GetComponent<tk2dSprite>().renderer.isVisible || (Time.time - gameOverDropBallCountTimeStartTime>= GlobalConstants.GAME_OVER_DROP_BALL_DURATION_IN_SEC))
            {
                // The load is skipped on the frame where the incremented fail count equals
                // DISPLAY_FAIL_POPUP_COUNT_INTERVAL.
                if (simulatedFailCount != GlobalConstants.DISPLAY_FAIL_POPUP_COUNT_INTERVAL)
                {
                    Utils.loadWinLoseLevel(false, false, false);
                }
            }

        }else if (GlobalConstants.LEVEL_WIN)
        {
            MyAnalytics.insertWin(PlayGamesUtil.Instance.gameSaveEntity.currentLevel);

            // Element 0 says whether the last level was reached and element 1 says whether a coin
            // is earned.
            List<bool> passInfo = Utils.operateLevelPassed();
            bool processedToEnd = passInfo[0];
            bool deserveCoin = passInfo[1];
            if (Utils.getDeserveCoinPopupDisplayed())
            {
                // Example with an interval of 10: at level 20 the fail count is kept, and at level
                // 21 it is reset to 0.
                if (PlayGamesUtil.Instance.gameSaveEntity.currentLevel % GlobalConstants.DISPLAY_FAIL_POPUP_COUNT_INTERVAL != 0 && PlayGamesUtil.Instance.gameSaveEntity.currentLevel % GlobalConstants.DISPLAY_FAIL_POPUP_COUNT_INTERVAL != 0)
                    {
                    Utils.setFailCount(0);
                }
                 
            }

            Utils.loadWinLoseLevel(true, processedToEnd, deserveCoin);
        }

    }

    void OnDestroy()
    {
        HandleBallPoolObjectDestroy();
    }

    void HandleBallPoolObjectDestroy()
    {
        // Every object tagged "ball" is checked. Only pooled ones are reset and handed back, so
        // the next scene gets them in their initial physics state.
        GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
        foreach (GameObject ball in balls)
        {
            if (ObjectPool.Instance.containsObject(ball))
            {
                Utils.clearBallRidigbodyToInitialStatus(ball.GetComponent<Rigidbody2D>(), ball.transform);

                ObjectPool.Instance.destroyPseudo(ball);
            }
        }
    }

    void dropBalls()
    {
        // Waiting balls are kinematic. Turning that off and giving them gravity and the default
        // mass lets them fall on game over.
        for(int i = throwableBalls.Count - 1; i>=0; i--)
        {
            GameObject go =  throwableBalls[i];
            Rigidbody2D rg = go.GetComponent<Rigidbody2D>();
            rg.gravityScale = GlobalConstants.GRAVITY_SCALE;
            rg.isKinematic = false;
            rg.mass = GlobalConstants.BALL_DEFAULT_MASS;
        }

        if(throwedBall!=null)
        {
            Rigidbody2D rg = throwedBall.GetComponent<Rigidbody2D>();
            rg.gravityScale = GlobalConstants.GRAVITY_SCALE;
            rg.isKinematic = false;
            rg.mass = GlobalConstants.BALL_DEFAULT_MASS;
        }
    }

    void createThrowableBalls()
    {
        // The current level is used as an index, so Levels must hold an entry for that level.
        throwableBallCount = Levels.throwableBallNumber[Utils.getCurrentLevel()];

        distanceBetweenBalls = 1.5f*ballObject.GetComponent<tk2dSprite>().GetBounds().size.y;
        float posx = ballObject.transform.position.x;
        float posy = ballObject.transform.position.y;

        // Example with a count of 3. i=1 keeps ballObject, labelled "3". i=2 takes a ball one
        // spacing below, labelled "2", and inserts it at index 0. i=3 sits two spacings below,
        // labelled "1". The list ends as [1, 2, 3], with ballObject on top.
        for (int i=1; i<=throwableBallCount;i++)
        {
            GameObject ball = null;
            if (i == 1)
            {
                ball = ballObject;
                throwableBalls.Add(ballObject);
            }
            else
            {
                //There is an non active item in the pool, get this one
                GameObject tmpObject = ObjectPool.Instance.getPoolObject();
                if (tmpObject != null)
                {
                    ball = tmpObject;
                }
                else  //There is no item in the pool insert a new object
                {
                    ball = (GameObject)Instantiate(ballObject);
                    DontDestroyOnLoad(ball);
                    ObjectPool.Instance.insertToPoolAndDontDestroyOnload(ball);
                }

                ball.transform.position = new Vector2(posx, posy - distanceBetweenBalls * (i - 1));

                throwableBalls.Insert(0, ball);
            }

            Transform ballTextTransform = ball.transform.Find("ballText");
            ballTextTransform.GetComponent<tk2dTextMesh>().text = (throwableBallCount - (i - 1)).ToString();

            ball.SetActive(true);
        }
    }

    void moveBallsUp()
    {
        // After a throw with 2 balls left, index 1 goes to topBallInitialPos.y and index 0 goes to
        // one spacing below it.
        for (int i = throwableBalls.Count - 1; i >= 0; i--)
        {
            GameObject ball = throwableBalls[i];
            float newy = topBallInitialPos.y - (throwableBalls.Count - i - 1) * distanceBetweenBalls;
            ball.transform.DOMove(new Vector2(topBallInitialPos.x, newy), GlobalConstants.BALL_MOVE_UP_TIME_INTERVAL_AS_SEC);
        }

        ballThrowableTimeMin = Time.time + GlobalConstants.BALL_MOVE_UP_TIME_INTERVAL_AS_SEC;
    }

    void createBallsOnWheel()
    {
        // A level with no entry in ballsOnWheel starts with an empty wheel.
        if (!Levels.ballsOnWheel.ContainsKey(Utils.getCurrentLevel()))
            return;

        List<float> angleInfo = Levels.ballsOnWheel[Utils.getCurrentLevel()];
        // When the pool is empty, each new ball is cloned from this variable. The first clone
        // comes from ballObject and each later clone comes from the ball made before it.
        GameObject tmpBallObject = ballObject;

        float wheelR = whellObject.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.x / 2;
        ballR = ballObject.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.x / 2;
        // Centre distance at which a ball just touches the rim. Both radii are half the untrimmed
        // sprite width.
        float gap = ballR + wheelR;

        if (angleInfo != null)
        {
            for (int i = 0; i < angleInfo.Count; i++)
            {
                //There is an non active item in the pool, get this one
                GameObject tmpObject = ObjectPool.Instance.getPoolObject();
                if (tmpObject != null)
                {
                    tmpBallObject = tmpObject;
                    //ekrandaki rakamları boşalt
                    Transform ballText = tmpBallObject.transform.Find("ballText");
                    ballText.GetComponent<tk2dTextMesh>().text = " ";
                }
                else  //There is no item in the pool insert a new object
                {
                    tmpBallObject = (GameObject)Instantiate(tmpBallObject);
                    DontDestroyOnLoad(tmpBallObject);
                    ObjectPool.Instance.insertToPoolAndDontDestroyOnload(tmpBallObject);
                }

                // Bunun level textleri acion ihtiyacimiz yok 
                if (i==0 && tmpObject==null)
                {
                    Transform ballText = tmpBallObject.transform.Find("ballText");
                    if (ballText != null)
                        ballText.GetComponent<tk2dTextMesh>().text = " ";
                }

                // Angles are in degrees. Example: 90° gives cos 0 and sin 1, so the ball sits
                // straight above the centre at 0.99 × gap, slightly into the rim.
                double ballX = Math.Cos(Utils.ConvertToRadians(angleInfo[i])) * gap *0.99;
                double ballY = Math.Sin(Utils.ConvertToRadians(angleInfo[i])) * gap *0.99;

                tmpBallObject.transform.position = new Vector2((float)(whellObject.transform.position.x + ballX), (float)(whellObject.transform.position.y + ballY));

                Collider2D ballCollider = tmpBallObject.GetComponent<Collider2D>();
                Physics2D.IgnoreCollision(whellObject.GetComponent<Collider2D>(), ballCollider, true);

                //tekerlege yapışık olan toplar carpışmasın
                for (int j = 0; j < ballsOnWheelList.Count; j++)
                {
                    // The new ball is also kept from colliding with every ball already pinned, so
                    // packed balls do not push against each other.
                    Physics2D.IgnoreCollision(ballsOnWheelList[j].GetComponent<Collider2D>(), ballCollider, true);
                }

                // eklerken tekerlek ile parent bağlantısını yapıyoruz, cunku tekerleği hareket ettiriyoruz
                tmpBallObject.transform.parent = whellObject.transform;

                Rigidbody2D rg = tmpBallObject.GetComponent<Rigidbody2D>();
                // Kinematic means physics leaves the ball alone, and it moves only through its
                // parent wheel.
                rg.isKinematic = true;

                ballsOnWheelList.Add(tmpBallObject);

                tmpBallObject.SetActive(true);
            }
        }


    }

}
