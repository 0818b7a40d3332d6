// Stands in for the EZ Object Pools plug-in: a pool of inactive copies of a template; inactive copies are free.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        public GameObject template;
        public int poolSize;
        readonly List<GameObject> objects = new List<GameObject>();

        void Awake()
        {
            for (int i = 0; i < poolSize; i++) AddCopy();
        }

        GameObject AddCopy()
        {
            GameObject copy = Instantiate(template, transform);
            copy.SetActive(false);
            objects.Add(copy);
            return copy;
        }

        // Activates the first free copy at pos, making one more when none is free.
        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj)
        {
            objects.RemoveAll(o => o == null);
            obj = objects.Find(o => !o.activeSelf) ?? AddCopy();
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
            return true;
        }
    }
}
