// How a DynamicPoolManager pool grows when it runs out: DOUBLE always doubles, ONE_TIME_DOUBLE doubles once, FIFO and Disable recycle the oldest copy in use.
public enum PoolExpandMethods
{
    DOUBLE,
    ONE_TIME_DOUBLE,
    FIFO,
    Disable
}
