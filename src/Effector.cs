/*
 * Publishes the most recently awakened component through a static field and holds a renderer list;
 * Start and Update do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Effector : MonoBehaviour
{
    public static Effector instance;
    public List<Renderer> visual_effects = new List<Renderer>(0);

   void Awake() 
   {
	   instance = this;
   }
   
   void Start () 
   {   
   }
    
   void Update () 
   {
   }
}
