/*
 * Serializable settings for a repeated change: a repeat count, delays before, between and after
 * repeats, and an on flag; the generic form adds a ChangeData<T>.
 */
namespace Instantiating
{
    [System.Serializable]
    public class ChangePhase
    {
        public int RepeatCount;
        public float StartDelay;
        public float InnerDelay;
        public float EndDelay;
        public bool IsChanging = true;
    }

    [System.Serializable]
    public class ChangePhase<T>
    {
        public int RepeatCount;
        public float StartDelay;
        public float InnerDelay;
        public float EndDelay;
        public ChangeData<T> ChangeData;
        public bool IsChanging = true;
    }
}
