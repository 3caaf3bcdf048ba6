namespace Yuyuko.Script
{
    /// <summary>
    /// Script values that can be read as text, a number or a bool, whichever the caller needs.
    /// </summary>
    public interface IGenerator
    {
        string GetString(); // Returns a string representation of the result of this generator
        float GetNumber();  // Returns a numerical representation of the result of this generator
        bool GetBool();     // Returns a boolean representation of the result of this generator
    }
}
