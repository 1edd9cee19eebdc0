/*
 * Keeps named groups of prefab instances loaded from Resources under "ObjectPool/" and hands out
 * free ones on request. Awake registers the static instance and finds the scene's "ObjectPools"
 * parent, so it must run before AddNewGroupToPool builds any group. GetPooledObject returns a
 * member that is inactive in the hierarchy and, when WillGrow is set, adds one more instance if
 * none is free. Deactivating an object is what returns it to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// http://sourcemaking.com/design_patterns/object_pool/cs/1
public class ObjectPooler : MonoBehaviour
{
  public GameObject[] ObjectPrefabs;

  public bool WillGrow = true;

  static ObjectPooler _objectPooler = null;

  Dictionary<string, List<GameObject>> _pooledObjects;

  Transform _objectPoolsParent;

  public static ObjectPooler Instance
  {
    get
    {
      return _objectPooler;
    }
  }

  void Awake()
  {
    // A second pooler only logs an error; it still replaces the static instance.
    if (_objectPooler != null)
      Debug.LogError(name + ": error: already initialized", this);

    _objectPooler = this;

    _pooledObjects = new Dictionary<string, List<GameObject>>();

    // A scene object named "ObjectPools" must exist at Awake, because every group container is
    // created beneath it.
    _objectPoolsParent = GameObject.Find("ObjectPools").transform;
  }

  protected void OnDestroy()
  {
    if (_objectPooler != null)
      _objectPooler = null;
  }

  public void AddNewGroupToPool(string objectPoolGroupName, int poolAmount)
  {
    var pooledGameObjectsGroup = new List<GameObject>();

    var baseGameObject = Resources.Load("ObjectPool/" + objectPoolGroupName) as GameObject;
    // A missing prefab leaves the name unregistered, so ObjectExistsInPool returns false for it.
    if (baseGameObject == null)
      return;
    // The container gets an "s" suffix, and GetPooledObject finds it again by that name when the
    // group grows.
    GameObject parentObject = new GameObject(objectPoolGroupName + "s");
    parentObject.transform.SetParent(_objectPoolsParent);

    for (int i = 0; i < poolAmount; i++)
    {
      var pooledObject = GameObject.Instantiate(baseGameObject);
      pooledObject.transform.SetParent(parentObject.transform);
      pooledObject.SetActive(false);
      pooledGameObjectsGroup.Add(pooledObject);
    }

    // Dictionary.Add throws if the same group name is added twice.
    _pooledObjects.Add(objectPoolGroupName, pooledGameObjectsGroup);
  }

  public GameObject GetPooledObject(string objectPoolGroupName)
  {
    var objPoolGroup = _pooledObjects.FirstOrDefault(q => q.Key == objectPoolGroupName).Value;
    foreach (GameObject pooledObject in objPoolGroup)
    {
      // The first inactive member in list order is returned, so with members active, inactive,
      // inactive the second one comes back.
      if (pooledObject.activeInHierarchy == false)
      {
        return pooledObject;
      }
    }

    // Growth adds one instance per call, so a group of 5 that is fully in use becomes 6.
    if (WillGrow)
    {
      GameManager.Instance.PrintDebug("#OBJECTPOOL# Pool " + objectPoolGroupName + " Had to grow. Size was set to " +
                                      objPoolGroup.Count);
      var baseGameObject = Resources.Load("ObjectPool/" + objectPoolGroupName) as GameObject;
      if (baseGameObject == null)
        return null;

      var pooledObject = GameObject.Instantiate(baseGameObject);
      pooledObject.transform.SetParent(_objectPoolsParent.FindChild(objectPoolGroupName + "s"));
      pooledObject.SetActive(false);
      objPoolGroup.Add(pooledObject);
      return pooledObject;
    }

    // With WillGrow off and every member active, the caller receives null.
    return null;
  }

  public bool ObjectExistsInPool(string objectPoolGroupName)
  {
    return _pooledObjects.ContainsKey(objectPoolGroupName);
  }
}
