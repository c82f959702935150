/*
 * Holds instances of one prefab under a parent. Init must run first and creates poolSize inactive
 * copies. GetGameObject returns the first inactive copy or adds a new one, AllClear deactivates
 * every copy, and Destroy destroys them and unloads unused assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Pool {
	public int poolSize = 0;

	List<GameObject> pool = new List<GameObject>();
	GameObject prefab = null;
    GameObject parent = null;

    public GameObject this[int i]
	{
		get
		{
			return pool[i];
		}
	}

    public List<GameObject> PooledList
    {
        get {
            return pool;
        }
    }
    public List<GameObject> ActiveGameObject
    {
        get
        {
            return pool.FindAll(t => t.activeSelf == true);
        }
    }

    public int Count
    {
        get
        {
            return pool.Count;
        }
    }

	public void Init(GameObject parent, GameObject prefab) {
        pool.Clear();
        this.prefab = prefab;
        this.parent = parent;

        for (int i = 0; i < poolSize; i++) 
		{
			GameObject g = parent.AddChild(prefab);
			g.SetActive(false);
			pool.Add(g);
		}

    }

	/// <summary>
	/// The object is returned still inactive, so until the caller activates it, a second call
	/// returns the same object.
	/// </summary>
	public GameObject GetGameObject() {

		GameObject obj = pool.Find(t => t.activeSelf == false);
		if (null == obj) 
		{
            // The pool grows without limit and depends on Init having set parent and prefab.
            obj = parent.AddChild(prefab);
            obj.SetActive(false);
            pool.Add(obj);
		}
		
		return obj;
	}

    public void AllClear()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            pool[i].SetActive(false);
        }
    }

    public void Destroy()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            UnityEngine.Object.Destroy(pool[i]);
        }
        pool.Clear();
        prefab = null;
        parent = null;

		Resources.UnloadUnusedAssets();    
    }
}
