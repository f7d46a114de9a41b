/*
 * Abstract base for ships. Awake calls getDataXml so each subclass can load its stats before
 * Start. The empty lifecycle methods exist to be overridden.
 */
using VELDANIA.Constant;
using VELDANIA.Ship.MainShip;
using UnityEngine;

namespace VELDANIA.Ship
{
    public abstract class BaseShip : MonoBehaviour
    {
        [HideInInspector]public int baseDamageShip;
        [HideInInspector]public int damage1Bullet;
        /// <summary>
        /// Subclasses use index to pick the saved and loaded data for this ship.
        /// </summary>
        public int index;
        
        protected virtual void Awake()
        {
            getDataXml();
        }
        
        protected virtual void Start()
        {
         
        }
        protected virtual void OnEnable()
        {
        
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void getDataXml()
        {
        }
    }
}
