// Stands in for NGUI's UIDrawCall (only its Clipping enum is used).
public class UIDrawCall
{
    public enum Clipping { None, SoftClip }
}
