/*
 * Tracks drag velocity for inertial motion. Push shifts samples into a fixed-length history, Keep
 * averages them into iner_val, and Decay pulls iner_val toward zero each frame, resetting
 * everything once it crosses zero. SetCount with a depth of at least one must run before Push,
 * since the history starts empty.
 */
using UnityEngine;

//=========================================================================================
public class Momentum
{
	private int					vcnt;
	private float[]				vels = new float[0];
	private float max_keeped = 0.04f;

	public float				iner_val;
	public bool is_dragged;
	public bool is_moved;

	//-------------------------------------------------------------------

	public void SetCount(int _depth)
	{
		vcnt = _depth;
		vels = new float[_depth];

		Reset();
	}

	public void Reset()
	{
		for(int i = 0; i < vcnt; i++)
			vels[i] = 0f;

		iner_val = 0f;
		is_dragged = false;
		is_moved = false;
	}

	public void Push (float value)
	{
		for(int i = vcnt - 1; i > 0; i--)
			vels[i]	= vels[i - 1];

		vels[0] = value;
		is_dragged = true;
		is_moved = true;
	}

	public void Keep()
	{
		float s = 0f;

		for(int i = 0; i < vcnt; i++)
		{
			s += vels[i];
		}

		// The average includes unfilled zero slots: a depth of 4 with pushes 0.2 and 0.1 gives
		// 0.075.
		iner_val = s / vcnt;

		is_dragged = false;
	}

	public void Decay(float dt)
	{
		// The linear part is 0.1 per second, about 0.0016 per frame at 60 fps. When the magnitude
		// exceeds max_keeped (0.04), the value is first cut by 10% per call, so fast flings slow
		// quickly and slow ones fade linearly.
		float dv = 10f * 0.01f * dt;

		if(iner_val > 0f)
		{
			if (iner_val > max_keeped)
			{
				iner_val *= 0.9f;
			}

			iner_val -= dv;

			// Reaching or passing zero calls Reset, which also clears the history and both flags.
			if(iner_val <= 0f)
				Reset();
		}
		else
		{
			if (iner_val < -max_keeped)
			{
				iner_val *= 0.9f;
			}

			iner_val += dv;

			if(iner_val >= 0f)
				Reset();
		}
	}

	public float GetInertiaWithDecay()
	{
		// While dragging, each call re-averages the history, and the value returned is taken
		// before this frame's decay.
		if (is_dragged)
		{
			Keep();
		}

		float value = iner_val;

		Decay (Time.deltaTime);

		return value;
	}
}
