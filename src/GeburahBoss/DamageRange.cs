/*
 * Stores front and rear float values, both set by its constructor.
 */
namespace GeburahBoss
{
    public class DamageRange
    {
        public float rear;
        public float front = 1f;
        public DamageRange(float front, float rear)
        {
            this.front = front;
            this.rear = rear;
        }
    }
}
