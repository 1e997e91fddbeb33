/*
 * Base for pooled components that keeps the owning pool, so PoolMe returns objects there; with no
 * pool, PoolMe does nothing.
 */
using UnityEngine;

public abstract class Poolable : MonoBehaviour
{
	public SimplePool pooler;
	public MonoBehaviour listener;
	
	public void SetPoolManager( SimplePool pool )
	{
		pooler = pool;
	}
	
	public void PoolMe( GameObject obj )
	{
		if ( pooler != null )
		{
			pooler.PoolMe( obj );
		}
	}
	
	public virtual void Reset()
	{
	}
}
