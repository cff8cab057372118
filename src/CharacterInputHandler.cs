/*
 * Polls touch and, when enabled, left-mouse input every frame and forwards began, moved and ended
 * events to Character.instance, sending the stored start position of a press with its moved and
 * ended events. Touches use slots 0 to maxFingers-1 and the mouse uses the extra slot maxFingers,
 * so both position arrays hold maxFingers+1 entries. A static flag turns all input off, and a
 * countdown limits how often previousTouchPositions is refreshed.
 */
using UnityEngine;

public class CharacterInputHandler : MonoBehaviour
{
	public static int maxFingers = 1;
	private static bool touchEnabled = true;

    public bool ENABLE_MOUSE;
	
	protected Vector3[] touchBeganPositions;
	protected Vector3[] previousTouchPositions; 
	
	private float prevPositionTimer = 0;
    private float PREVIOUS_POSITION_DELTA = .2f;
	
	void Start()
	{
		// The slot count is fixed here from maxFingers; with maxFingers 1, slot 0 is the touch and
		// slot 1 the mouse.
		touchBeganPositions = new Vector3[maxFingers + 1];
		previousTouchPositions = new Vector3[maxFingers + 1];

        //Debugging in the editor
        if (Application.isEditor)
        {
            ENABLE_MOUSE = true;
        }
	}
	
	void Update()
	{
		// Runs before the countdown, so on the first frame the timer is 0 and previous positions
		// are refreshed at once.
		TouchesUpdate();
		
		if( prevPositionTimer >= 0 )
			prevPositionTimer -= Time.deltaTime;
	}
	
	protected void TouchesUpdate()
	{
		bool doUpdatePreviousPositions = false;
		// When the countdown has run out, this frame refreshes previous positions and restarts the
		// 0.2 second wait.
		if( prevPositionTimer <= 0 )
		{
			doUpdatePreviousPositions = true;
			prevPositionTimer = PREVIOUS_POSITION_DELTA;
		}
		
		
		int fingerCount = Input.touchCount;
		if( fingerCount > maxFingers )
			fingerCount = maxFingers;
		
		if( touchEnabled == false )
			fingerCount = 0;
		
		for( int i=0; i<fingerCount; ++i )
		{
			// Any processed touch switches mouse handling off, and nothing here sets it back on.
			ENABLE_MOUSE = false;
			
			Touch touch = Input.GetTouch( i );
			
			int fingerIndex = touch.fingerId;
			// Finger ids are folded into the touch slots; with maxFingers 1 every id maps to slot
			// 0.
			fingerIndex = fingerIndex % maxFingers;
			
			Vector3 touchPosition = touch.position;
			
			if( touch.phase == TouchPhase.Began )
			{
				touchBeganPositions[fingerIndex] = touchPosition;
				TouchBegan( fingerIndex, touchPosition );
				previousTouchPositions[fingerIndex] = touchPosition;
			}
			else if( touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary )
			{
				if(doUpdatePreviousPositions)
				{
					if(fingerIndex < previousTouchPositions.Length)
						previousTouchPositions[fingerIndex] = touchPosition;
				}
				TouchMoved( fingerIndex, touchPosition );
			}
			else if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
			{
				TouchEnded( fingerIndex, touchPosition );
			}
		}
		
		if(ENABLE_MOUSE == true)
		{
			if(touchEnabled == true)
			{
				int fingerIndex = maxFingers;
				Vector3 touchPosition = Input.mousePosition;
				
				if(Input.GetMouseButtonDown(0))
				{
					touchBeganPositions[fingerIndex] = touchPosition;
					TouchBegan( fingerIndex, touchPosition );
					previousTouchPositions[fingerIndex] = touchPosition;
				}
				else if(Input.GetMouseButton(0))
				{
					if(doUpdatePreviousPositions)
						previousTouchPositions[fingerIndex] = touchPosition;
					TouchMoved( fingerIndex, touchPosition );
				}
				else if(Input.GetMouseButtonUp(0))
				{
					TouchEnded( fingerIndex, touchPosition );
				}
			}
		}
	}
	
	
	protected void TouchBegan( int iTouchIndex, Vector3 iTouchPosition )
	{
		if( Character.instance == null )
			return;
		Character.instance.TouchBegan( iTouchIndex, iTouchPosition );
	}
	
	protected void TouchMoved( int iTouchIndex, Vector3 iTouchPosition )
	{
		if( Character.instance == null )
			return;
		if(iTouchIndex < touchBeganPositions.Length)
			Character.instance.TouchMoved( iTouchIndex, touchBeganPositions[iTouchIndex], iTouchPosition );
	}
	
	protected void TouchEnded( int iTouchIndex, Vector3 iTouchPosition )
	{
		if( Character.instance == null )
			return;
		if(iTouchIndex < touchBeganPositions.Length)
			Character.instance.TouchEnded( iTouchIndex, touchBeganPositions[iTouchIndex], iTouchPosition );
	}
	
	public static void SetTouchEnabled( bool iEnable )
	{
		touchEnabled = iEnable;
		print("GH: Set touch enabled:" + iEnable);
	}
}
