using UnityEngine;

public partial class PufferDeflatedSmall : MeshBuilder {
    /// <summary>
    /// Holds a Unity mesh; stays null until something assigns it.
    /// </summary>
    private Mesh mesh;
    public PufferDeflatedSmall() {
    }
}
