/*
 * Static easing helpers that map a progress value, normally 0 to 1, onto a point between start and
 * end, with Vector3 and float overloads. Only easeSpring clamps its progress; the other curves
 * extrapolate outside 0 to 1.
 */
using UnityEngine;

public static class myTween {
	
	public static Vector3 easeSpring( Vector3 start, Vector3 end, float value ){
        value = Mathf.Clamp01(value);
		// The spring factor overshoots and then settles. Value 0.5 gives about 1.05, past end, and
		// value 1 gives exactly 1.
		value = (Mathf.Sin(value * Mathf.PI * (0.4f + 1.5f * value * value * value)) * Mathf.Pow(1f - value, 2f) + value) * (1f + (1f * (1f - value)));
		return start + (end - start) * value;
	}
	
	public static float easeSpring( float start, float end, float value ){
        value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.4f + 1.5f * value * value * value)) * Mathf.Pow(1f - value, 2f) + value) * (1f + (1f * (1f - value)));
		return start + (end - start) * value;
	}
	
	public static Vector3 easeOutQuad( Vector3 start, Vector3 end, float value ){
		end -= start;
		// Equals end times (2v - v²), so progress 0.5 covers 75% of the distance.
		return -end * value * (value - 2f) + start;
	}
	
	public static Vector3 easePulse( Vector3 start, float magnitude, float value ){
		// Oscillates around start, scaled by start itself, over two sine cycles that fade to
		// nothing. At 0.125 the result is start*(1 + magnitude*0.875), and at 1 it is start.
		return start + magnitude * start * Mathf.Sin(4f*value * Mathf.PI) * (1f - value);
	}
	
	public static Vector3 easeInBack( Vector3 start, Vector3 end, float value ){
		float s = 1.70158f;
		end -= start;
		return end * value * value * ((s+1f) * value - s) + start;
	}
	
	public static float easeInBack( float start, float end, float value ){
		// With s at 10.70158 the pull-back is much deeper than in the Vector3 overload. At 0.5 the
		// factor is about -1.21 here, against about -0.09 there.
		float s = 10.70158f;
		end -= start;
		return end * value * value * ((s+1f) * value - s) + start;
	}
	
	public static Vector3 easeOutBack( Vector3 start, Vector3 end, float value ){
		float s = 1.70158f;
		end -= start;
		value -= 1f;
		// Overshoots end before settling: at 0.8, value becomes -0.2 and the factor is about
		// 1.046.
		return end * (value * value * ((s + 1f) * value + s) + 1f) + start;
	}
	
	public static float easeOutBack( float start, float end, float value ){
		float s = 1.70158f;
		end -= start;
		value -= 1f;
		return end * (value * value * ((s + 1f) * value + s) + 1f) + start;
	}
	
	public static Vector3 easeOutBounce( Vector3 start, Vector3 end, float value ){
		value /= 1f;
		end -= start;
		// Four parabolic arcs. The first reaches end at 4/11, and the later ones dip back to 0.75,
		// 0.9375 and 0.984375 of the distance at 6/11, 9/11 and 21/22.
		if (value < (4f/11f)){
			return end * (7.5625f * value * value) + start;
		}else if (value < (8f/11f)){
			value -= (6f/11f);
			return end * (7.5625f * value * value + 0.75f) + start;
		}else if (value < (10.0/11.0)){
			value -=  (9f/11f);
			return end * (7.5625f * value * value + 0.9375f) + start;
		}else{
			value -=  21f/22f;
			return end * (7.5625f * value * value + 0.984375f) + start;
		}
	}
	
	public static Vector3 easeInSine( Vector3 start, Vector3 end, float value ){
		end -= start;
		// Equals end times (1 - cos(vπ/2)), so progress 0.5 covers about 29% of the distance.
		return -end * Mathf.Cos(value * (Mathf.PI/2)) + end + start;
	}
	
	public static Vector3 easeOutSine( Vector3 start, Vector3 end, float value ){
		end -= start;
		// Equals end times sin(vπ/2), so progress 0.5 covers about 71% of the distance.
		return end * Mathf.Sin(value * (Mathf.PI/2)) + start;
	}
}
