/*
 * Pools inactive explode-block objects under parentPool, each given a random Z rotation from 0 to
 * 180 degrees. Start creates amountPooledObj of them; GetPooledObject hands out the first inactive
 * one, creating another when willGrow is set; PlaceInEndPool deactivates a returned object and
 * moves it to the list's end.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplodePoolManager : Singleton<ExplodePoolManager>
{
    public GameObject parentPool;
    public GameObject explodeBlockPrefab;
    public List<GameObject> pooledObjects;
    public int amountPooledObj = 10;
    public bool willGrow = true;

    // Start is called before the first frame update
    void Start()
    {
        pooledObjects = new List<GameObject>();

        for (int i = 0; i < amountPooledObj; i++)
        {
            GameObject obj = Instantiate(explodeBlockPrefab);
            obj.transform.SetParent(parentPool.transform);

            obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x, obj.transform.eulerAngles.y, Random.Range(0.0f, 180.0f));
            obj.SetActive(false);

            pooledObjects.Add(obj);
        }

        
    }

    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // Returned objects stay inactive; the caller must activate them, otherwise the same
            // object is handed out again.
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }

        if (willGrow)
        {
            GameObject obj = Instantiate(explodeBlockPrefab);
            obj.transform.SetParent(parentPool.transform);

            obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x, obj.transform.eulerAngles.y, Random.Range(0.0f, 180.0f));
            obj.SetActive(false);

            pooledObjects.Add(obj);
            return obj;
        }

        return null;       
    }

    public void PlaceInEndPool(GameObject obj)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (pooledObjects[i].Equals(obj))
            {
                // Appending before RemoveAt moves the entry within one list: for [A,B,C] and obj
                // B, Add gives [A,B,C,B], RemoveAt(1) gives [A,C,B].
                pooledObjects.Add(pooledObjects[i]);
                pooledObjects[i].SetActive(false);
                pooledObjects.RemoveAt(i);
                break;
            }
        }
    }
}
