using UnityEngine;
using UnityEngine.UI;

namespace Hero
{
    /// <summary>
    /// Floating number (prefab UIshow/TextUIshow, a Text on it or on a child): it rises from where
    /// it was made to pos and is destroyed after time.
    /// </summary>
    public class TextUIShow : MonoBehaviour
    {
        private Vector2 pos;
        private float speed;

        public void init(Vector2 pos, string message, Color color, int size, float time)
        {
            Text text = GetComponentInChildren<Text>();
            text.text = message;
            text.color = color;
            text.fontSize = size;
            this.pos = pos;
            speed = Vector2.Distance(transform.position, pos) / time;
            Destroy(gameObject, time);
        }

        void Update()
        {
            transform.position = Vector2.MoveTowards(transform.position, pos, speed * Time.deltaTime);
        }
    }
}
