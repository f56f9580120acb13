/*
 * Runs counters that step a value toward a target over unscaled time. Each counter calls onStart
 * after an initial delay, onUpdate with each frame's value, and onComplete at the end. The public
 * methods build an enumerator and hand it to Coroutine.Create; the time-based variants first turn
 * a duration into a speed.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CounterTools
{
	public static Coroutine StartCountUp(int value, int target, float speed, float delay = 0, Action<int> onUpdate = null, Action onStart = null, Action onComplete = null)
	{
		var intCounter = StartIntCountUpInternal(value, target, speed, delay, onUpdate, onStart, onComplete);
		return Coroutine.Create(intCounter, true);
	}

	public static Coroutine StartFloatCountUp(float value, float target, float speed, float delay = 0, Action<float> onUpdate = null, Action onStart = null, Action onComplete = null)
	{
		var floatCounter = StartFloatCountInternal(value, target, speed, delay, onUpdate, onStart, onComplete);
		return Coroutine.Create(floatCounter, true);
	}

	public static Coroutine StartCountUpTime(int value, int target, float time, float delay = 0, Action<int> onUpdate = null, Action onStart = null, Action onComplete = null)
	{
		// Speed in units per second, from the span and the duration: counting 0 to 100 over 2
		// seconds gives a speed of 50.
		var speed = Mathf.Abs(target - value) / time;
		var intCounter = StartIntCountUpInternal(value, target, speed, delay, onUpdate, onStart, onComplete);
		return Coroutine.Create(intCounter, true);
	}

	public static Coroutine StartFloatCountUpByTime(float value, float target, float time, float delay = 0, Action<float> onUpdate = null, Action onStart = null, Action onComplete = null)
	{
		var speed = Mathf.Abs(target - value) / time;
		var floatCounter = StartFloatCountInternal(value, target, speed, delay, onUpdate, onStart, onComplete);
		return Coroutine.Create(floatCounter, true);
	}

	static IEnumerator StartIntCountUpInternal(int value, int target, float speed, float delay = 0, Action<int> onUpdate = null, 
	                                    Action onStart = null, Action onComplete = null)
	{
		// The delay waits in scaled time, while the counting below uses unscaled time.
		yield return new WaitForSeconds(delay);

		if (onStart != null)
			onStart();

		float fakeValue = value;
		while (true)
		{
			// fakeValue keeps the fractional progress that rounding would lose. With speed 5 and
			// 0.1 s frames, it gains 0.5 per frame and the reported int rounds it. If target is
			// below value, the first step clamps straight to target and the loop ends.
			fakeValue = Mathf.Min(fakeValue + Time.unscaledDeltaTime * speed, target);
			value = Mathf.RoundToInt(fakeValue);
			value = Mathf.Min(value, target);
            
			if (onUpdate != null)
				onUpdate(value);
            
			if (value == target)
				break;
            
			yield return null;
		}

		if (onComplete != null)
			onComplete();
	}
    
    
	static IEnumerator StartFloatCountInternal(float value, float target, float speed, float delay = 0, Action<float> onUpdate = null, Action onStart = null, Action onComplete = null)
	{
		yield return new WaitForSeconds(delay);
        
		if (onStart != null)
			onStart();
        
		var fakeValue = value;
		// Time needed at this speed. When value equals target it is zero, so the loop is skipped,
		// onUpdate never fires and onComplete runs at once.
		var totalTime = Mathf.Abs(target - value) / speed;
		var counter = 0f;
		while (counter < totalTime)
		{
			counter += Time.unscaledDeltaTime;
			// Lerp works in either direction, and clamping the fraction makes the last update land
			// exactly on target.
			value = Mathf.Lerp(fakeValue , target, Mathf.Clamp01(counter / totalTime));
            
			if (onUpdate != null)
				onUpdate(value);
            
			yield return null;
		}
        
		if (onComplete != null)
			onComplete();
	}
}
