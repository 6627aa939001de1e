/*
 * A component for an accordion container, requiring a vertical layout group, a content size fitter
 * and a toggle group on the same object. It only stores how sections change, instantly or by
 * tween, and the tween duration, which defaults to 0.3 seconds. Both values are serialized fields
 * exposed through properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {
        public enum Transition
        {
            Instant,
            Tween
        }

        [SerializeField]
        private Transition m_Transition;
        [SerializeField]
        private float m_TransitionDuration = 0.3f;
        public Accordion.Transition transition
        {
            get { return m_Transition; }
            set { m_Transition = value; }
        }
        public float transitionDuration
        {
            get { return m_TransitionDuration; }
            set { m_TransitionDuration = value; }
        }
    }
}
