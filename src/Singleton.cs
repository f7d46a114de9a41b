using UnityEngine;

/// <summary>
/// Be aware this will not prevent a non singleton constructor
///   such as `T myT = new T();`
/// To prevent that, add `protected T () {}` to your singleton class.
/// 
/// As a note, this is made as MonoBehaviour because we need Coroutines.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	/// <summary>
	/// Protected so derived classes cannot be created with a plain new.
	/// </summary>
	protected Singleton() {}

	public static T instance { get; protected set; }

	private static bool instanceExists
	{
		get
		{
			return instance != null;
		}
	}

	protected virtual void Awake()
	{
		// The first instance to wake stays; a later copy destroys its whole GameObject.
		if (instanceExists)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			instance = (T)this;
		}
	}

	protected virtual void OnDestroy()
	{
		// Only the owner clears the static, so a destroyed duplicate cannot wipe it.
		if (instance == this)
		{
			instance = null;
		}
	}
}
