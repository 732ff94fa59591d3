/*
 * Base class for tutorial actions, which are stages with zero cost that can also restrict UI
 * clicks while they run. UIBlock subscribes a filter to the camera's UI-click event. The filter
 * strips raycast hits so that only the allowed object receives the click, or no object when none
 * is given. UIUnblock removes the filter. The isBlocked flag keeps the handler subscribed at most
 * once, so repeated UIBlock calls only replace the allowed object.
 */
using Mimenia.SDK;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    public abstract class TutorialAction : TutorialStage
    {
        #region EDITSPACE
        #endregion

        bool isBlocked;

        GameObject UIBlockException;

        /// <summary>
        /// Выключает взаимодействие с камерой, допускает нажатие только на _allowed
        /// </summary>
        protected void UIBlock(GameObject _allowed = null)
        {
            UIBlockException = _allowed;
            if(isBlocked)
                return;

            GameCamera.OnClickUI += UIBlocker;
            isBlocked = true;
        }

        /// <summary>
        /// Включает взаимодействие с камерой обратно
        /// </summary>
        protected void UIUnblock()
        {
            if(!isBlocked)
                return;

            GameCamera.OnClickUI -= UIBlocker;
            isBlocked = false;
        }

        private void UIBlocker(System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> _raycastResults, UnityEngine.EventSystems.PointerEventData _data)
        {
            if(UIBlockException == null)
            {
                _raycastResults.Clear();
                return;
            }
            else
            {
                // Iterates backwards so that RemoveAt does not shift entries that have not been
                // visited yet.
                for(int i = _raycastResults.Count - 1; i >= 0; i--)
                {
                    if(_raycastResults[i].gameObject != UIBlockException)
                    {
                        _raycastResults.RemoveAt(i);
                    }
                }
            }
        }

        public override int GetCost()
        {
            return 0;
        }
    }
}
