/*
 * Pulls registered game objects toward this component's position on each physics step. Objects are
 * wrapped in Target records kept in a list; FixedUpdate walks it, drops entries whose object is
 * gone, and hands activated ones to EffectG. When both axes are enabled here and activated on the
 * target, EffectG_XY moves the object straight toward the centre with one scalar speed. Otherwise
 * EffectG integrates separate X and Y speeds and snaps each axis onto the centre once it is close
 * and slow enough. EnablePreset retunes the pull settings and also writes shared character
 * settings in ChrInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gravity : MonoBehaviour {

	public bool enable_gX = false;

	public float g_distance = 0;

	public float g_power = 50.0f;

	public float g_accl = 0.4f;

	public bool enable_gY = true;

	public bool pause_on_gamestop = true;

    public float g_core_distance = 20.0f;

	public float limit_g_max_speed = 40.0f;

	/// <summary>
	/// Tracks one pulled object: per-axis speeds for EffectG, a single speed for EffectG_XY,
	/// per-axis activation, and the position before the last Translate.
	/// </summary>
	public class Target {
		GameObject obj;

		public float speed_y , speed_x;
		public float speed;

		/// <summary>
		/// Set by the constructor and by Translate, but not by MoveTo or by EffectG_XY's direct
		/// moves; the isPrevPos checks compare against it to detect that the centre was crossed.
		/// </summary>
		public Vector3 prev_pos;

		public bool flag;

		public bool activated_x = true;

		public bool activated_y = true;

		public Target( GameObject obj , bool activated_x = true , bool activated_y = true ) {
			this.obj = obj;

			this.activated_x = activated_x;
			this.activated_y = activated_y;

			prev_pos = GetPosition();
		}

		public bool isTop( Vector3 other , bool isPrevPos = false ) {
			if( isPrevPos ) return prev_pos.y > other.y;

			return obj.transform.position.y > other.y;
		}

		public bool isBottom ( Vector3 other , bool isPrevPos = false ) {
			if( isPrevPos ) return prev_pos.y < other.y;

			return obj.transform.position.y < other.y;
		}

		public bool isLeft ( Vector3 other , bool isPrevPos = false ) {
			if( isPrevPos ) return prev_pos.x < other.x;

			return obj.transform.position.x < other.x;
		}

		public bool isRight( Vector3 other , bool isPrevPos = false ) {
			if( isPrevPos ) return prev_pos.x > other.x;

			return obj.transform.position.x > other.x;
		}

		/// <summary>
		/// True when the object is above and its Y speed is zero or downward, or below and zero or
		/// upward; at equal height it is false.
		/// </summary>
		public bool isForwardTo_Y( Vector3 other ) {
			return ( isTop(other) && speed_y <= 0 ) || ( isBottom(other)  && speed_y >= 0 );
		}

		public void Activate() { activated_x = activated_y = true; }
		public void Activate_X() { activated_x = true; }
		public void Activate_Y() { activated_y = true; }
		
		public void Deactivate() { activated_x = activated_y = false; }
		public void Deactivate_X() { activated_x = false; }
		public void Deactivate_Y() { activated_y =  false; }

		public bool isActivated() { return activated_x || activated_y; }
		public bool isActivated_X() { return activated_x; }
		public bool isActivated_Y() { return activated_y; }

		public GameObject GetObject() {
			return obj;
		}

		public Vector3 GetPosition() {
			return obj.transform.position;
		}

		public void Translate( float x , float y , float z ) {
			prev_pos = GetPosition();
			obj.transform.Translate( x , y , z );
		}

		public void MoveTo( Vector3 to ) {
			obj.transform.position = to;
		}

		public void MoveTo( float x , float y , float z ) {
			obj.transform.position = new Vector3( x , y , z );
		}
	}

	List<Target> targets;

	Target t;

	void Awake() {
		targets = new List<Target>();
	}

	void FixedUpdate() {
		// Parsed as (pause_on_gamestop && paused) || targets == null.
		if( pause_on_gamestop && GameApp.isPaused() || targets == null ) return;

		for( int i = 0; i < targets.Count; i++ ) {
			t = targets[i];

			// Unity compares a destroyed object as equal to null, so such entries are dropped
			// here.
			if( t.GetObject() == null ) {
				targets.Remove(t);
			} else {
				if( t.isActivated() ) EffectG( t );
			}
		}
	}

	public float getG() { return g_accl; }

	/// <summary>
	/// An object already in the list has its activation flags overwritten and its existing Target
	/// returned; the freshly built one is discarded.
	/// </summary>
	public Target AddTarget( GameObject obj , bool activated_x = true , bool activated_y = true ) {
		if( obj.name.Equals( "SKYBLOCK" ) ) {
			Debug.LogError( "mag add obj" );
		}

		Target target = new Target( obj , activated_x , activated_y );

		foreach( Target t in targets ) {
			if( t.GetObject() == obj ) {
				t.activated_x = activated_x;
				t.activated_y = activated_y;

				return t;
			}
		}

		targets.Add( target );
		return target;
	}

	public void ClearAllTargets() { targets.Clear(); }

	/// <summary>
	/// GetTarget yields null for an untracked object, so Contains is false and nothing is removed.
	/// </summary>
	public void RemoveTarget( GameObject obj ) {
		Target t = GetTarget(obj);

		if( targets.Contains(t) ) {
			targets.Remove( GetTarget( obj ) );
		}
	}

	public void RemoveTarget( Target t )
	{
		targets.Remove(t);
	}

	// return null if no match target found
	public Target GetTarget( GameObject obj ) {
		foreach( Target t in targets ) {
			if( t.GetObject() == obj ) return t;
		}

		return null;
	}

	/// <summary>
	/// Returns the live list, so a caller's changes affect what FixedUpdate processes.
	/// </summary>
	public List<Target> GetTargets() { return targets; }

	public void EffectG_XY( Target target ) {
		Vector3 center = transform.position;
		Vector3 pos = target.GetPosition();

		float subDistance = Vector3.Distance( pos , center );

        // Inside the core radius the object is placed on the centre and its speed reset.
        if (subDistance <= g_core_distance)
        {
            target.GetObject().transform.position = center;
            target.speed = 0;
            return;
        }

		// A g_distance of zero or less means unlimited range.
		if( g_distance > 0 && subDistance > g_distance ) return;
	
		// The slope dy/dx of the line to the centre. When x equals the centre's x the slope is not
		// used and the step is taken straight along Y below.
		float dst_y_x = target.GetPosition().y - center.y;
		dst_y_x /= target.GetPosition().x - center.x;

		target.speed += g_accl;

		// When the speed would reach the centre it is cut by g_power, and a result at or below
		// zero snaps the object in. With the defaults, speed 40 plus 0.4 is 40.4; at 30 units
		// away, 40.4 - 50 = -9.6, so the object lands on the centre.
		if( target.speed >= subDistance ) {
			target.speed -= g_power;
			if( target.speed <= 0 ) {
				target.GetObject().transform.position = center;
				target.speed = 0;
				return;
			}
		}

		// The cap comes after the overshoot test, so that test can see up to limit plus g_accl.
		if( target.speed > limit_g_max_speed ) target.speed = limit_g_max_speed;

		// Directly above or below the centre the slope is unusable, so the whole speed goes along
		// Y toward the centre.
		if( target.GetPosition().x == center.x ) {
			target.GetObject().transform.Translate( 0 , Mathf.Sign( center.y - target.GetPosition().y ) * target.speed , 0 );
			return;
		}

		// Splits speed along the line so the step length equals speed: for slope 1 and speed 10,
		// m_speed is 1.414 and both components are 7.07.
		float m_speed = Mathf.Sqrt( 1 + dst_y_x * dst_y_x );

		float speedX = target.speed / m_speed;
		float speedY = target.speed * dst_y_x / m_speed;

		try {
            if (target == null || target.GetObject() == null) {
                return;
            }

            // The side picks the sign so the step points at the centre: from (10,10) to (0,0) it
            // is (-7.07,-7.07), from (-10,10) it is (7.07,-7.07). These moves bypass
            // Target.Translate, so prev_pos stays unchanged.
            if (target.isRight(transform.position)) {
                target.GetObject().transform.Translate(-speedX, -speedY, 0);
            }
            else {
                target.GetObject().transform.Translate(speedX, speedY, 0);
            }
		} catch  ( System.Exception ) {
			RemoveTarget( target );
		}
	}

	public void EffectG( Target target ) {
		if( enable_gY && enable_gX && target.activated_x && target.activated_y ) {
			EffectG_XY( target );
			return;
		}

		Vector3 t_pos = target.GetPosition();

		// Set when either axis runs its branch; only then is the object moved at the end.
		bool b = false;

		if( enable_gY && target.isActivated_Y() ) {
			float distance_y = Mathf.Abs( transform.position.y - t_pos.y );

			// Within g_power of the centre's height and no faster than g_power, Y is snapped and
			// switched off; the method ends unless X still needs work.
			if( Mathf.Abs( target.speed_y ) <= g_power && distance_y <= g_power ) {
				target.MoveTo( t_pos.x , transform.position.y , t_pos.z );
				target.Deactivate_Y();

				if( !enable_gX || !target.isActivated_X() ) return;
			} else {
				// Below the centre speed_y grows and above it shrinks by g_accl, or by g_power on
				// the step where prev_pos shows the centre was just crossed. With the NORMAL
				// preset a crossing changes it by 10 instead of 1.2.
				if( target.isBottom( transform.position ) ) {
					if( target.isTop( transform.position , true ) ) {
						target.speed_y += g_power;
					} else target.speed_y += g_accl;
				} else if( target.isTop( transform.position ) ) {
					if( target.isBottom( transform.position, true ) ) {
						target.speed_y -= g_power;
					} else target.speed_y -= g_accl;
				}
			}
			b = true;
		}

		if( enable_gX && target.isActivated_X() ) {
			float distance_x = Mathf.Abs( transform.position.x - t_pos.x );

			if( Mathf.Abs( target.speed_x ) <= g_power && distance_x <= g_power) {
				target.MoveTo( transform.position.x , t_pos.y , t_pos.z );
				target.Deactivate_X();

				if( !enable_gY || !target.isActivated_Y() ) return;
			} else {
				// Mirrors the Y logic: left of the centre adds, right subtracts.
				if( target.isLeft( transform.position ) ) {
					if( target.isRight( transform.position , true ) ) {
						target.speed_x += g_power;
					} else target.speed_x += g_accl;
				} else if( target.isRight( transform.position ) ) {
					if( target.isLeft( transform.position , true ) ) {
						target.speed_x -= g_power;
					} else target.speed_x -= g_accl;
				}
			}
			b = true;
		}

		// Only positive speeds are capped here.
		if( target.speed_y > limit_g_max_speed ) target.speed_y = limit_g_max_speed;
		if( target.speed_x > limit_g_max_speed ) target.speed_x = limit_g_max_speed;

		// Translate saves the position before moving, which the crossing checks read on the next
		// step.
		if( b ) target.Translate( target.speed_x , target.speed_y , 0 );
	}

	void OnDestory() {
		targets.Clear();
	}

	public void EnablePreset( GravityType preset_id = GravityType.NORMAL ) {
		// Cleared first so that only SPACE leaves unlimited jumping on.
		ChrInfo.unlimited_jump = false;

		switch( preset_id ) {
		case GravityType.NORMAL:
		// Unknown presets get the NORMAL values.
		default:
			g_power = 10;
			g_accl = 1.2f;
			limit_g_max_speed = 18;

			ChrInfo.g_effect = 1;
			break;

		case GravityType.SPACE:
			g_power = 10;
			g_accl = 0.1f;
			limit_g_max_speed = 10;

			ChrInfo.g_effect = 0.2f;
			ChrInfo.unlimited_jump = true;
			break;

		case GravityType.WATER:
			g_power = 1;
			g_accl = 0.01f;
			limit_g_max_speed = 10;

			ChrInfo.g_effect = 0.05f;
			break;
		}
	}
}
