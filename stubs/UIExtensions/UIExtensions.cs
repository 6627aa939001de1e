// Stand-in for the Unity UI Extensions library (UnityEngine.UI.Extensions): TextPic raises
// onHrefClick with its first link's href on a click; HorizontalScrollSnap moves between its pages
// (its children) and raises its page-changed event.
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text, IPointerClickHandler
    {
        public class HrefClickEvent : UnityEvent<string> { }
        public HrefClickEvent onHrefClick = new HrefClickEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            var m = Regex.Match(text, "<a href=([^>]+)>");
            if (m.Success) onHrefClick.Invoke(m.Groups[1].Value);
        }
    }

    public class HorizontalScrollSnap : MonoBehaviour
    {
        public class SelectionPageChangedEvent : UnityEvent<int> { }
        public int _currentPage;
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public void NextScreen() => GoTo(_currentPage + 1);
        public void PreviousScreen() => GoTo(_currentPage - 1);
        void GoTo(int page)
        {
            if (page < 0 || page >= transform.childCount) return;
            _currentPage = page;
            OnSelectionPageChangedEvent.Invoke(page);
        }
    }
}
