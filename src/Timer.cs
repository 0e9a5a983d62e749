using UnityEngine;

/// <summary>
/// Countdown that dispatches UPDATE each time the interval elapses and COMPLETE once the repeats
/// run out; the owner must call Update every frame and call start first.
/// </summary>
public class Timer : EventDispatcher
{
	public const string UPDATE = "Update";
	public const string COMPLETE = "Complete";
	
	private float mInterval; 			// The set interval of the timer in seconds
	private float mIntervalRunning;		// The current progress of the timer in seconds
	private int mRepeat;				// The set amount of repeats if any for this timer
	private int mRepeatRunning;			// The current amount of repeats completed so far
	private bool mRunning;				// Determines if the timer has been started / is complete
	
	private IBaseEvent updateEvent;
	private IBaseEvent completeEvent;
	
	/**
	 * Constructor 
	 * @param	
	 */
	public Timer (float interval, int repeat = 0)
	{
		mInterval = interval;
		mIntervalRunning = interval;
		// With repeat 0 the repeat branch never runs, so COMPLETE never fires and UPDATE repeats
		// for as long as the timer runs.
		mRepeatRunning = repeat;
		mRepeat = repeat;
	}
	
	/**
	 * Update the timer calculations  
	 * @param	
	 */ 	
	public void Update ()
	{
		if (mRunning) 
		{
			mIntervalRunning -= Time.deltaTime;			// Decrease the timer interval count
			
			// If interval timer has passed
			if (mIntervalRunning <= 0) 
			{					
				// On the last repeat UPDATE is dispatched before COMPLETE, e.g. repeat 3 gives
				// three UPDATE events with COMPLETE right after the third.
				timerUpdate();							// Dispatch Timer Update event
				// Any overshoot past zero is dropped, so a long frame delays the next tick rather
				// than shortening it.
				mIntervalRunning = mInterval;			// Reset the interval counter for the next set of repeats
				
				// If this timer has repeats
				if (mRepeatRunning > 0) 
				{
					mRepeatRunning -= 1;				// Decrease the timer repeat count
					
					// If all timer repeats have been performed
					if (mRepeatRunning <= 0) 
					{
						mRepeatRunning = 0;				// Set the repeat count to zero
						// Completion leaves mRunning set; only stop() ends further UPDATE events.
						timerComplete();				// Dispatch Timer Complete event
					} 	
				}
			} 
		}
	}
	
	/**
	 * Start the timer 
	 * @param	
	 */ 	
	public void start ()
	{
		Console.Log("timer start");
		this.mRunning = true;
	}
	
	/**
	 * Stop the timer  
	 * @param	
	 */ 	
	public void stop ()
	{
		Console.Log("timer stop");
		this.mRunning = false;
	}
	
	/**
	 * Resets the timer to it's start values 
	 * @param	
	 */
	public void reset()
	{
		// Does not change the running state, so a running timer keeps counting from the full
		// interval.
		mIntervalRunning = mInterval; 
		mRepeatRunning = mRepeat; 
	}
	
	
	/**
	 * Returns if the timer is running 
	 * @return  
	 */
	public bool running {
		get { return mRunning; }
	}	


	/**
	 * Dispatches an event when the timer interval has passed 
	 * @param	
	 */
	private void timerUpdate() 
	{
		Console.Log("timerUpdate");
		updateEvent = new BaseEvent(UPDATE);
		dispatch(updateEvent);
	}
	
	/**
	 * Dispatches an event when all the timer interval and repeats have been completed 
	 * @param	
	 */
	private void timerComplete() 
	{
		Console.Log("timerComplete");
		completeEvent = new BaseEvent(COMPLETE);
		dispatch(completeEvent);
	}
}
