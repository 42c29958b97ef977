/*
 * A base component that, every frame where animated and update_this_frame are both true, passes
 * its TMP text and the subclass's animation managers to TextAnimationHelper.updateGeometry. Awake
 * takes the initial animated state from the serialized start_animated, and the public methods
 * change it at run time.
 */
using System.Collections.Generic;

using UnityEngine;
using GaldeRex.Extensions.Collections;
using TMPro;
using GaldeRex.Maybe;

namespace GaldeRex.TextAnimation{
    //class that automates any necessary shenanigans to animate text
	public abstract class TextAnimation : MonoBehaviour{
		[SerializeField]
		protected TMP_Text text_base;
		
		public bool animated { get; protected set; } = true;
		[SerializeField]
		bool start_animated = true;
		
		protected string text_string => text_base.text;
        /// <summary>
        /// Subclasses can override this to skip frames; the base class animates every frame.
        /// </summary>
        protected virtual bool update_this_frame => true;
        
        protected abstract List<TextAnimationManager> animation_manager{get;}
        
        void Awake(){
            animated = start_animated;
        }
        
        public void toggleAnimation(){
            animated = !animated;
        }
        
        public void startAnimation(){
            animated = true;
        }
        
        public void stopAnimation(){
            animated = false;
        }
        
		void Update(){
	
            if(!animated || !update_this_frame){
                return;
            }
            
            TextAnimationHelper.updateGeometry(text_base, animation_manager);
		}
	}
}
