/*
 * Turns mouse-button presses and releases into swipe gestures for the player. The first press
 * while the game is in its Start state begins the game and plays the go sound. Presses during play
 * record a start position. On release, that position is compared with the end position to pick
 * Left, Right, Up or Down, and the direction is forwarded to PlayerScript.instance.
 */
using UnityEngine;

public class SwipeControl : MonoBehaviour
{
    public AudioClip goSound;
    
    public bool invertDirection;

    public float maxTimeToConsiderSwipe = 1;
    public float minDistanceToConsiderSwipe = 0.5f;
    
    
    private float touchStartingTime = 0;   // time when swipe is started
    private float touchEndingTime = 0;     // time when swipe is finished
    private Vector2 touchStartingPos;  // the screen position when the swipe begins
    private Vector2 touchEndingPos;  // the screen position when the swipe ends
    
    
    void Start()
    {
        // Forces the normal left and right mapping on start, overriding any value set in the
        // Inspector.
        invertDirection = false;
    }
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            OnMouseButtonDown();
        else if (Input.GetMouseButtonUp(0))
            OnMouseButtonUp();
    }

    private void OnMouseButtonDown()
    {
        // If StartGame has switched the state to Playing, the check below lets this same press
        // also record the start of the first swipe.
        if (Game.gameState == Game.GameState.Start)
        {
            GameManager.instance.StartGame();

            GameObject.Find("Dog").GetComponent<Animator>().SetFloat("Speed", .5f);
            audio.clip = goSound;
            audio.volume = 1;
            audio.Play();
        }
        
        if (Game.gameState != Game.GameState.Playing)
            return;
        touchStartingTime = Time.time;
        
        touchStartingPos = Input.mousePosition; // Get the coordinates of the screen when the mouse button is pressed                    
    }

    private void OnMouseButtonUp()
    {
        if (Game.gameState != Game.GameState.Playing)
            return;
        touchEndingPos = Input.mousePosition;
        touchEndingTime = Time.time;

        float touchDistance = Vector2.Distance(touchStartingPos, touchEndingPos);
        // Drags shorter than 20 pixels are treated as taps and ignored.
        if (touchDistance < 20)
            return;
        
        
        Vector2 delta = touchEndingPos - touchStartingPos;  // Get the distance alongs each axis the mouse has moved during the drag action
                
        
        // Unsigned angle from the leftward axis, from 0 to 180 degrees. For example, a delta of
        // (-100, 10) gives about 6 degrees and means Left, (0, 50) gives 90 and means vertical,
        // and (100, 10) gives about 174 and means Right.
        float angle = Vector2.Angle(delta, -Vector2.right);
        
        // The angle cannot tell up from down, so the sign of the vertical movement decides whether
        // the middle band means Up or Down.
        if (touchEndingPos.y > touchStartingPos.y)
        {
            if (angle >= 0 && angle < 45)
            {
                Swiped(SwipeDirection.Left);
            }
            else if (angle >= 45 && angle < 135)
            {
                Swiped(SwipeDirection.Up);
            }
            else if (angle >= 135 && angle <= 180)
            {
                Swiped(SwipeDirection.Right);
            }
            else
                Debug.LogError(angle);
        }
        else
        {
            if (angle >= 0 && angle < 45)
            {
                Swiped(SwipeDirection.Left);
            }
            else if (angle >= 45 && angle < 135)
            {
                Swiped(SwipeDirection.Down);
            }
            else if (angle >= 135 && angle <= 180)
            {
                Swiped(SwipeDirection.Right);
            }
            else
                Debug.LogError(angle);
        }
    }
    
    /// <summary>
    /// Maps a direction to a PlayerScript action; when invertDirection is set, Left and Right are
    /// swapped.
    /// </summary>
    void Swiped(SwipeDirection swipedDirection)
    {
        print (swipedDirection);
        
        if (swipedDirection == SwipeDirection.Up)
            PlayerScript.instance.UpSwiped();
        else if (swipedDirection == SwipeDirection.Right)
        {
            if (!invertDirection)
                PlayerScript.instance.RightSwiped();
            else
                PlayerScript.instance.LeftSwiped();
        }
        else if (swipedDirection == SwipeDirection.Left)
        {
            if (!invertDirection)
                PlayerScript.instance.LeftSwiped();
            else
                PlayerScript.instance.RightSwiped();
        }
        else if (swipedDirection == SwipeDirection.Down)
            PlayerScript.instance.DownSwiped();
    }
}
