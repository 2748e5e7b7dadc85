/*
 * Three blur kernel sizes, declared from smallest to largest.
 */
namespace SuperBlur
{
    public enum BlurKernelSize
    {
        Small,
        Medium,
        Big,
    }
}
