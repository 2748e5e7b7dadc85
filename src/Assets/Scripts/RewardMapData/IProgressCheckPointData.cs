// Progress view data that carries reward checkpoints.
public interface IProgressCheckPointData
{
}
