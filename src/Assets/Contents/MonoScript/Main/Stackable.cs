/*
 * Base for screens kept in UIManager's stack. Open and Back push and pop through UIManager, OnTop
 * shows this object and records it as current, and OnBottom hides it only for a fullscreen cover.
 * current is static per type argument, so each T tracks its own top screen.
 */
using UnityEngine;

public interface IStackable
{
	bool 				isTop				{ get; set; }

	void				Open				();
	void				Back				();
	void				OnTop				();
	void				OnBottom			( bool fullscreen );
}

public class Stackable<T> : CachedMonoBehaviour, IStackable where T : CachedMonoBehaviour, IStackable
{
	public		bool			destroyOnBack;
	public		bool			isStack;

	public		UnityEngine.Events.UnityEvent	onBack;

	protected	static	T		current;

	public		bool			isTop				{ get; set; }

	public virtual void Open()
	{
		UIManager.PushStackable( this, true );
	}

	public virtual void Back()
	{
		UIManager.PopStackable();
	}

	public virtual void OnTop()
	{
		isTop = true;
		cachedGameObject.SetActive( true );
		current = cachedGameObject.GetComponent<T>();
	}

	public virtual void OnBottom( bool fullscreen )
	{
		isTop = false;

		if ( fullscreen )
		{
			cachedGameObject.SetActive( false );
		}
	}

	public static void ClearStack()
	{
		current = null;
	}
}
