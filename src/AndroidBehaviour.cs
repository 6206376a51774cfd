/*
 * Gives each subclass a static handle to its most recently constructed component, plus helpers
 * that call Java methods or read Java static fields on the class named by javaClassName. Each
 * helper creates and disposes its own Java wrappers per call, so nothing Java-side is held between
 * calls.
 */
using UnityEngine;

// this helper class serves all other AndroidEssentials extension classes and enables us
// to easily call methods on the Android activity
public abstract class AndroidBehaviour<T> : MonoBehaviour where T : AndroidBehaviour<T>
{
	private static T _instance;
	protected abstract string javaClassName { get; }

	protected AndroidBehaviour ()
	{
		// The static field is separate for each closed type T, so every subclass keeps its own,
		// and a later instance replaces an earlier one.
		_instance = this as T;
	}

	protected static T instance {
		get {
			return _instance;
		}
	}

	protected void Call (string methodName, params object[] args)
	{
		using (AndroidJavaClass player = new AndroidJavaClass(javaClassName)) {
			// Instance calls target the object in the class's currentActivity static field, not
			// the class itself.
			using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
				activity.Call(methodName, args);
			}
		}
	}

	protected void CallStatic (string methodName, params object[] args)
	{
		using (AndroidJavaClass player = new AndroidJavaClass(javaClassName)) {
			player.CallStatic (methodName, args);
		}
	}

	protected ReturnType CallStatic<ReturnType> (string methodName, params object[] args)
	{
		using (AndroidJavaClass player = new AndroidJavaClass(javaClassName)) {
			return player.CallStatic<ReturnType>(methodName, args);
		}
	}

	protected ReturnType GetStatic<ReturnType> (string fieldName)
	{
		using (AndroidJavaClass player = new AndroidJavaClass(javaClassName)) {
			return player.GetStatic<ReturnType>(fieldName);
		}
	}
}
