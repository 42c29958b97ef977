/*
 * A component that shakes its text by handing TextAnimation a single ShakeTextAnimationManager,
 * created in Start from the serialized text, power and per-vertex flag.
 */
using System.Collections.Generic;

using UnityEngine;
using GaldeRex.Extensions.Collections;
using TMPro;


namespace GaldeRex.TextAnimation{
	[AddComponentMenu("GaldeRex/TextAnimations/ShakeText")]
	public class ShakeText : TextAnimation{
		[SerializeField]
		float power = 1;
		
		[SerializeField]
		bool shake_vertices_seperatly;
		
		ShakeTextAnimationManager manager;
		
        protected override List<TextAnimationManager> animation_manager => (manager as TextAnimationManager).makeListFromItem();
        
        public void Start(){
			manager = new(text_base, power, shake_vertices_seperatly);
		}
	}
}
