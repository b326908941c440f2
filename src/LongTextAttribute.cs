/// <summary>
/// Empty PropertyAttribute subclass that carries no data and serves as a field marker.
/// </summary>
public class LongTextAttribute : UnityEngine.PropertyAttribute { }
