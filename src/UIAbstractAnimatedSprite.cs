using UnityEngine;

[AddComponentMenu("")]
[ExecuteInEditMode]
public abstract class UIAbstractAnimatedSprite: UISprite
{
	public enum Direction { Forward, Reverse }

	public bool ignoreTimeScale = false;

	[SerializeField] protected float fps = 30.0f;										// Number of frames per second, AKA frame rate
	public WrapMode wrapeMode = WrapMode.Loop;											// WrapMode of the sprites loop animation
	public bool autoStart = true;														// Automatically start the sprite animation when created
	public Direction direction;															// Animation playback direction

	protected float time;																// Count up for time calculation
	protected float invertedFrameRate;													// Invert the FrameRate to get the duration of a frame
	protected int currentFrame;															// The current frame of the animation
	protected int currentIteration;
	protected bool play = true;															// Play the sprite or no
	public abstract int NumTotalFrames { get; }

	/// <summary>
	/// Needed because PingPong flips direction while playing. Without it a disabled sprite would
	/// come back running the other way.
	/// </summary>
	protected Direction initialDirection;												// Initial playback direction. Stored in Awake, used in OnDisable

	/// <summary>
	/// The length of each frame in seconds
	/// </summary>
	public float Length { get { return 1.0f / fps; } }

	/// <summary>
	/// The first frame number of the animation depending on direction
	/// </summary>
	private int FirstFrame { get { return direction == Direction.Reverse ? NumTotalFrames - 1 : 0; } }

	/// <summary>
	/// The last frame of the animation depending on direction
	/// </summary>
	private int LastFrame { get { return (int)direction == (int)Direction.Forward ? NumTotalFrames - 1 : 0; } }

	/// <summary>
	/// Frames Per Second, AKA FrameRate of the animation
	/// </summary>
	public float FPS { get { return fps; } set { fps = value; invertedFrameRate = 1.0f / fps; } }			// Number of frames per second, AKA frame rate
	
	protected override void Awake ()
	{
		base.Awake();															// Cache the initial direction, because we could change it
		initialDirection = direction;																			// and it should be as in the editor, even if we disable the script
		invertedFrameRate = 1.0f / fps;																			// calculate frameTime
		// FirstFrame reads direction and NumTotalFrames, so a subclass must have its frame count
		// ready before calling base.Awake.
		currentFrame = FirstFrame;																				// reset frame counter
		time = 0.0f;																							// reset count up
		play = (autoStart);
		UpdateSprite();
	}

	protected override void OnDisable ()
	{
		base.OnDisable();
		direction = initialDirection;							// Restore direction to that in the editor
		currentFrame = FirstFrame;												// Reset animation
	}

	protected override void OnEnable () { base.OnEnable(); }

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (play)															// If script is not stopped
		{
			time += (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);						// Count time delta if animation is playing

			// The counter is reset to zero rather than reduced by one frame time, so at most one
			// frame advances per update. At 30 fps a frame lasts about 0.0333 s.
			if (time >= invertedFrameRate)								// If delta is higher invert framerate
			{
				time = 0.0f;										// Reset counter
				currentFrame += (int)direction == (int)Direction.Forward ? 1 : -1;		// Step to the next frame

				// Checking both ends covers a forward run passing the last frame and a reverse run
				// going below 0.
				if (currentFrame > NumTotalFrames - 1 || currentFrame < 0)			// If animation is at the end
				{
					switch (wrapeMode)
					{
						case WrapMode.Loop:
							currentFrame = FirstFrame;							// set animation to start
							break;

						case WrapMode.Once:
							currentFrame = FirstFrame;
							play = false;										// stop playback
							break;

						case WrapMode.ClampForever:
							currentFrame = LastFrame;							// Clamp on last frame
							play = false;										// stop playback
							break;

						// currentIteration counts bounces. The first bounce reverses and keeps
						// playing; the second reverses and stops, giving one pass each way. Play
						// resets the count.
						case WrapMode.PingPong:
							currentFrame = LastFrame;							// Clamp on last frame
							currentIteration++;

							if (currentIteration <= 1)							// if it is the first iteration
							{
								direction = (int)direction == (int)Direction.Forward ? Direction.Reverse : Direction.Forward;
							}
							else												// else make another iteration
							{
								direction = (int)direction == (int)Direction.Forward ? Direction.Reverse : Direction.Forward;
								play = false;									// stop playback after one forward and backward loop
							}

							break;

						// Any other WrapMode, such as Clamp, stops on the first frame like Once.
						default:
							currentFrame = FirstFrame;
							play = false;										// stop playback
							break;
					}
				}

				UpdateSprite();													// Update Sprite
			}
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		OnEnable();
	}

	protected abstract void UpdateSprite();

	public virtual void Play()
	{
		// Without this reset a PingPong would stop at its first bounce after being replayed.
		currentIteration = 0;													// Reset iteration count
		currentFrame = FirstFrame;												// set animation to start
		play = true;															// Start playback
	}

	public virtual void Stop()
	{
		currentFrame = FirstFrame;												// set animation to start
		UpdateSprite();															// Update Sprite
		play = false;												// Stop playback of the animation script
	}

	/// <summary>
	/// Pause and Continue keep currentFrame and time, so playback resumes where it stopped.
	/// </summary>
	public void Pause() { play = false; }

	public void Continue() { play = true; }
}
