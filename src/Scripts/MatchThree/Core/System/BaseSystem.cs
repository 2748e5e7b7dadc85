/*
 * Base for systems: Execute calls the subclass's ExecuteSystem only while the public active flag
 * is true.
 */
using System;

[Serializable]
public abstract class BaseSystem
{
    protected BaseSystem()
    {
    }

    public void Execute()
    {
        if (active)
        {
            ExecuteSystem();
        }
    }

    protected abstract void ExecuteSystem();
    public bool active = true;
}
