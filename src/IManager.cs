/*
 * A manager that Managers sets up in a fixed order when the Game scene starts.
 */
public interface IManager
{
    void Initialize();
}
