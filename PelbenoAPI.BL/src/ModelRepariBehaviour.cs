namespace PelbenoAPI.BL;

/// <summary>
/// Determines the behavior of a 3D printing model repair operation
/// </summary>
public enum ModelRepariBehaviour
{
    /// <summary>
    /// The model will automatically repair errors when loaded, ensuring a successful print.
    /// </summary>
    REPAIR,
    /// <summary>
    /// Loading the model will result in an error if there are any issues, preventing printing.
    /// </summary>
    ERROR,
    /// <summary>
    /// The model will be loaded as-is, ignoring any errors, which may lead to printing failures.
    /// </summary>
    IGNORE
};
