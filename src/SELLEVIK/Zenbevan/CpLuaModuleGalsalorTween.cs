/*
 * Exposes static tween commands to Lua: each command gets or adds an AlviVoTween component on the
 * actor, builds one tween object from a table holding x, y and z entries, then sets the ease,
 * delay and duration on the component and calls Play. Ease turns the EaseType passed from script
 * into an ICpEase instance, logging and returning null for a value it does not match. Stop halts
 * an actor's component and its coroutines but leaves the component in place. Because every command
 * reuses the same component, each one assigns a new Tween over the one set before.
 */
using System;
using UnityEngine;
using SELLEVIK.Zenbevan;



namespace SELLEVIK.Zenbevan
{
	/// <summary>
	/// CpLuaClass marks this module for the script layer; Ease alone also carries CpLuaIgnoreBind.
	/// </summary>
	[SELLEVIK.Zenbevan.Script.CpLuaClass]
	public class CpLuaModuleGalsalorTween
	{
		/// <summary>
		/// Ease tests the members one by one by equality, so their numeric order is not relied on
		/// here; a member added without a matching branch in Ease yields a null ease.
		/// </summary>
		public enum EaseType
		{
			/// <summary>
			/// Back in.
			/// </summary>
			BackIn,

			/// <summary>
			/// Back in out.
			/// </summary>
			BackInOut,

			/// <summary>
			/// Back out.
			/// </summary>
			BackOut,

			/// <summary>
			/// Back out in.
			/// </summary>
			BackOutIn,

			/// <summary>
			/// Bounce in.
			/// </summary>
			BounceIn,

			/// <summary>
			/// Bounce in out.
			/// </summary>
			BounceInOut,

			/// <summary>
			/// Bounce out.
			/// </summary>
			BounceOut,

			/// <summary>
			/// Bounce out in.
			/// </summary>
			BounceOutIn,

			/// <summary>
			/// Circ in.
			/// </summary>
			CircIn,

			/// <summary>
			/// Circ in out.
			/// </summary>
			CircInOut,

			/// <summary>
			/// Circ out.
			/// </summary>
			CircOut,

			/// <summary>
			/// Circ out in.
			/// </summary>
			CircOutIn,

			/// <summary>
			/// Cubic in.
			/// </summary>
			CubicIn,

			/// <summary>
			/// Cubic in out.
			/// </summary>
			CubicInOut,

			/// <summary>
			/// Cubic out.
			/// </summary>
			CubicOut,

			/// <summary>
			/// Cubic out in.
			/// </summary>
			CubicOutIn,

			/// <summary>
			/// Elastic in.
			/// </summary>
			ElasticIn,

			/// <summary>
			/// Elastic in out.
			/// </summary>
			ElasticInOut,

			/// <summary>
			/// Elastic out.
			/// </summary>
			ElasticOut,

			/// <summary>
			/// Elastic out in.
			/// </summary>
			ElasticOutIn,

			/// <summary>
			/// Expo in.
			/// </summary>
			ExpoIn,

			/// <summary>
			/// Expo in out.
			/// </summary>
			ExpoInOut,

			/// <summary>
			/// Expo out.
			/// </summary>
			ExpoOut,

			/// <summary>
			/// Expo out in.
			/// </summary>
			ExpoOutIn,

			/// <summary>
			/// Linear.
			/// </summary>
			Linear,

			/// <summary>
			/// Quad in.
			/// </summary>
			QuadIn,

			/// <summary>
			/// Quad in out.
			/// </summary>
			QuadInOut,

			/// <summary>
			/// Quad out.
			/// </summary>
			QuadOut,

			/// <summary>
			/// Quad out in.
			/// </summary>
			QuadOutIn,

			/// <summary>
			/// Quart in.
			/// </summary>
			QuartIn,

			/// <summary>
			/// Quart in out.
			/// </summary>
			QuartInOut,

			/// <summary>
			/// Quart out.
			/// </summary>
			QuartOut,

			/// <summary>
			/// Quart out in.
			/// </summary>
			QuartOutIn,

			/// <summary>
			/// Quint in.
			/// </summary>
			QuintIn,

			/// <summary>
			/// Quint in out.
			/// </summary>
			QuintInOut,

			/// <summary>
			/// Quint out.
			/// </summary>
			QuintOut,

			/// <summary>
			/// Quint out in.
			/// </summary>
			QuintOutIn,

			/// <summary>
			/// Sine in.
			/// </summary>
			SineIn,

			/// <summary>
			/// Sine in out.
			/// </summary>
			SineInOut,

			/// <summary>
			/// Sine out.
			/// </summary>
			SineOut,

			/// <summary>
			/// Sine out in.
			/// </summary>
			SineOutIn
		}


		/// <summary>
		/// Starts a look-at tween toward the point in table; time and delay go to DurationTime and
		/// DelayTime unchanged.
		/// </summary>
		public static void LookTo(
			GameObject actor,
			DictionaryTable table,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			// Getting before adding keeps one AlviVoTween per actor, so repeated commands reuse it
			// instead of stacking components.
			AlviVoTween component = actor.GetComponent<AlviVoTween>();

			if ( component == null )
			{
				 component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenLookTo tween = new AlviVoTweenLookTo();

			// Convert.ToSingle turns any IConvertible entry, such as a double or integer from
			// script, into float; a null entry becomes 0 and a non-numeric string throws
			// FormatException.
			tween.LookPosition = new Vector3 (Convert.ToSingle (table ["x"]),
				Convert.ToSingle (table ["y"]),
				Convert.ToSingle (table ["z"]));

			component.Tween = tween;
			// An EaseType that Ease does not match reaches the component as null here.
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();

		}

		/// <summary>
		/// Same get-or-add and setup sequence as LookTo, with the end point read from pos and one
		/// extra flag for the tween.
		/// </summary>
		public static void MoveTo(GameObject actor,
			DictionaryTable pos,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType,
			bool islocal
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenMoveTo tweenMoveTo = new AlviVoTweenMoveTo();
		
			tweenMoveTo.End = new Vector3(System.Convert.ToSingle(pos["x"]),
				Convert.ToSingle(pos["y"]),
				Convert.ToSingle(pos["z"]));
		
			// islocal is handed to the tween unchanged; no other command here sets such a flag.
			tweenMoveTo.IsLocal = islocal;

			component.Tween = tweenMoveTo;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();
		}





		/// <summary>
		/// Builds its end value from rot's x, y and z the same way MoveTo builds a position, then
		/// plays it on the shared component.
		/// </summary>
		public static void RotateTo(
			GameObject actor,
			DictionaryTable rot,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenRotateTo rotateTo = new AlviVoTweenRotateTo();
			rotateTo.End = new Vector3(System.Convert.ToSingle(rot["x"]),
				System.Convert.ToSingle(rot["y"]),
				System.Convert.ToSingle(rot["z"]));


			component.Tween = rotateTo;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();

		}





		/// <summary>
		/// Same flow as RotateTo with a scale tween, its end value taken from table's x, y and z.
		/// </summary>
		public static void ScaleTo(
			GameObject actor,
			DictionaryTable table,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenScaleTo scaleTo = new AlviVoTweenScaleTo();
			scaleTo.End = new Vector3(System.Convert.ToSingle(table["x"]),
				System.Convert.ToSingle(table["y"]),
				System.Convert.ToSingle(table["z"]));

			component.Tween = scaleTo;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();

		}





		/// <summary>
		/// Shake amounts come from table; the Vector3 only gathers the three converted values
		/// before they are copied to the tween's separate X, Y and Z fields.
		/// </summary>
		public static void ShakePosition(
			GameObject actor,
			DictionaryTable table,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenShakePosition shakePosition = new AlviVoTweenShakePosition();
			Vector3 shake = new Vector3(System.Convert.ToSingle(table["x"]),
				System.Convert.ToSingle(table["y"]),
				System.Convert.ToSingle(table["z"]));

			shakePosition.X = shake.x;
			shakePosition.Y = shake.y;
			shakePosition.Z = shake.z;

			component.Tween = shakePosition;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();


		}





		/// <summary>
		/// Differs from ShakePosition only in the tween type created; amounts are converted and
		/// copied per axis the same way.
		/// </summary>
		public static void ShakeRotation(
			GameObject actor,
			DictionaryTable table,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenShakeRotation shakeRotation = new AlviVoTweenShakeRotation();
			Vector3 shake = new Vector3(System.Convert.ToSingle(table["x"]),
				System.Convert.ToSingle(table["y"]),
				System.Convert.ToSingle(table["z"]));

			shakeRotation.X = shake.x;
			shakeRotation.Y = shake.y;
			shakeRotation.Z = shake.z;


			component.Tween = shakeRotation;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();

		}





		/// <summary>
		/// Same per-axis copy as the other shake commands, applied to a scale shake tween.
		/// </summary>
		public static void ShakeScale(
			GameObject actor,
			DictionaryTable table,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenShakeScale shakeScale = new AlviVoTweenShakeScale();
			Vector3 shake = new Vector3(Convert.ToSingle(table["x"]),
				Convert.ToSingle(table["y"]),
				Convert.ToSingle(table["z"]));

			shakeScale.X = shake.x;
			shakeScale.Y = shake.y;
			shakeScale.Z = shake.z;
			component.Tween = shakeScale;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();

		}





		/// <summary>
		/// Punch amounts are read from amount, converted per axis like the shake values, and copied
		/// to the tween's X, Y and Z before the usual ease, delay, duration and Play setup.
		/// </summary>
		public static void PunchPosition(
			GameObject actor,
			DictionaryTable pos,
			DictionaryTable amount,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenPunchPosition punch = new AlviVoTweenPunchPosition();
			Vector3 ePos = new Vector3(Convert.ToSingle(amount["x"]),
				Convert.ToSingle(amount["y"]),
				Convert.ToSingle(amount["z"]));

			punch.X = ePos.x;
			punch.Y = ePos.y;
			punch.Z = ePos.z;

			component.Tween = punch;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();


		}





		/// <summary>
		/// Same flow as PunchPosition with a rotation punch tween.
		/// </summary>
		public static void PunchRotation(
			GameObject actor,
			DictionaryTable pos,
			DictionaryTable amount,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenPunchRotation punch = new AlviVoTweenPunchRotation();
			Vector3 ePos = new Vector3(Convert.ToSingle(amount["x"]),
				Convert.ToSingle(amount["y"]),
				Convert.ToSingle(amount["z"]));

			punch.X = ePos.x;
			punch.Y = ePos.y;
			punch.Z = ePos.z;

			component.Tween = punch;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();

		}





		/// <summary>
		/// Same flow as PunchPosition with a scale punch tween.
		/// </summary>
		public static void PunchScale(
			GameObject actor,
			DictionaryTable pos,
			DictionaryTable amount,
			float time,
			float delay,
			CpLuaModuleGalsalorTween.EaseType easeType
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				component = actor.AddComponent<AlviVoTween>();
			}

			AlviVoTweenPunchScale punch = new AlviVoTweenPunchScale();
			Vector3 ePos = new Vector3(Convert.ToSingle(amount["x"]),
				Convert.ToSingle(amount["y"]),
				Convert.ToSingle(amount["z"]));

			punch.X = ePos.x;
			punch.Y = ePos.y;
			punch.Z = ePos.z;

			component.Tween = punch;
			component.Ease = Ease(easeType);
			component.DelayTime = delay;
			component.DurationTime = time;
			component.Play();

		}

		/// <summary>
		/// Does nothing when the actor has no AlviVoTween, so it may be called on an actor that was
		/// never tweened.
		/// </summary>
		public static void Stop(
			GameObject actor
			)
		{
			AlviVoTween component = actor.GetComponent<AlviVoTween>();
			if ( component == null )
			{
				return ;
			}
			component.Stop();
			// Stops every coroutine running on this component as well as the current tween; the
			// component stays on the actor, so a later command reuses it.
			component.StopAllCoroutines();

		}

		/// <summary>
		/// Creates a new ease instance on every call rather than sharing one, so each component
		/// gets its own; the chain of comparisons maps each EaseType member to the class of the
		/// same suffix.
		/// </summary>
		[SELLEVIK.Zenbevan.Script.CpLuaIgnoreBind]
		public static ICpEase Ease(CpLuaModuleGalsalorTween.EaseType type)
		{
			ICpEase result = null;
			if (type == CpLuaModuleGalsalorTween.EaseType.BackIn)
			{
				result = new CpEaseBackIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.BackInOut)
			{
				result = new CpEaseBackInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.BackOut)
			{
				result = new CpEaseBackOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.BackOutIn)
			{
				result = new CpEaseBackOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.BounceIn)
			{
				result = new CpEaseBounceIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.BounceInOut)
			{
				result = new CpEaseBounceInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.BounceOut)
			{
				result = new CpEaseBounceOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.BounceOutIn)
			{
				result = new CpEaseBounceOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.CircIn)
			{
				result = new CpEaseCircIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.CircInOut)
			{
				result = new CpEaseCircInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.CircOut)
			{
				result = new CpEaseCircOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.CircOutIn)
			{
				result = new CpEaseCircOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.CubicIn)
			{
				result = new CpEaseCubicIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.CubicInOut)
			{
				result = new CpEaseCubicInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.CubicOut)
			{
				result = new CpEaseCubicOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.CubicOutIn)
			{
				result = new CpEaseCubicOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.ElasticIn)
			{
				result = new CpEaseElasticIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.ElasticInOut)
			{
				result = new CpEaseElasticInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.ElasticOut)
			{
				result = new CpEaseElasticOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.ElasticOutIn)
			{
				result = new CpEaseElasticOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.ExpoIn)
			{
				result = new CpEaseExpoIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.ExpoInOut)
			{
				result = new CpEaseExpoInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.ExpoOut)
			{
				result = new CpEaseExpoOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.ExpoOutIn)
			{
				result = new CpEaseExpoOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.Linear)
			{
				result = new CpEaseLinear();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuadIn)
			{
				result = new CpEaseQuadIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuadInOut)
			{
				result = new CpEaseQuadInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuadOut)
			{
				result = new CpEaseQuadOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuadOutIn)
			{
				result = new CpEaseQuadOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuartIn)
			{
				result = new CpEaseQuartIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuartInOut)
			{
				result = new CpEaseQuartInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuartOut)
			{
				result = new CpEaseQuartOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuartOutIn)
			{
				result = new CpEaseQuartOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuintIn)
			{
				result = new CpEaseQuintIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuintInOut)
			{
				result = new CpEaseQuintInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuintOut)
			{
				result = new CpEaseQuintOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.QuintOutIn)
			{
				result = new CpEaseQuintOutIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.SineIn)
			{
				result = new CpEaseSineIn();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.SineInOut)
			{
				result = new CpEaseSineInOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.SineOut)
			{
				result = new CpEaseSineOut();
			}
			else if (type == CpLuaModuleGalsalorTween.EaseType.SineOutIn)
			{
				result = new CpEaseSineOutIn();
			}
			// Reached with result null only when type matched no branch, for example an integer
			// cast to EaseType outside the declared members.
			if (result == null)
			{
				Debug.Log("error......ease type.......");
			}
			return result;
		}
	}
}
