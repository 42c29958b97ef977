/*
 * Animates the office transition decor. On Start, three elements begin moving to fixed anchored
 * positions in parallel, and the coroutine then yields on the detective's move, so it finishes
 * when that move finishes. All four moves share one duration and the same ease-in-out function.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace TransitionScene
{
    public class OfficeTransitionDecor : TransitionSceneDecor {

        [SerializeField]
        private RectTransform detective;
        [SerializeField]
        private RectTransform ltective;
        [SerializeField]
        private RectTransform dust;
        [SerializeField]
        private RectTransform background;

        void Start(){
            StartCoroutine(decorAnm(8f));
        }

        private IEnumerator decorAnm(float _duration){
			// This move and the next two are started as separate coroutines and are not waited on.
			GaldeRex.Coroutines.CoroutineLibrary.start(GaldeRex.Coroutines.CoroutineLibrary.anchoredMove(ltective,new Vector3(151.7f,-20f,0f),_duration,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),this);
			GaldeRex.Coroutines.CoroutineLibrary.start(GaldeRex.Coroutines.CoroutineLibrary.anchoredMove(dust,new Vector3(0f,0f,0f),_duration,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),this);
			GaldeRex.Coroutines.CoroutineLibrary.start(GaldeRex.Coroutines.CoroutineLibrary.anchoredMove(background,new Vector3(-5f,-5f,0f),_duration,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),this);
			
            // Yielding the enumerator directly runs it inside decorAnm, so decorAnm ends together
            // with the detective's move.
            yield return GaldeRex.Coroutines.CoroutineLibrary.anchoredMove(detective,new Vector3(-109f,-36f,0f),_duration,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
        }

    }
}
