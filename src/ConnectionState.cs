/// <summary>
/// States of the client's connection to a Photon server.
/// </summary>
public enum ConnectionState : int
{
	/// <summary>The client is not connected.</summary>
	Disconnected,
		
	/// <summary>The client is connecting to a Photon server.</summary>
	Connecting,
		
	/// <summary>The client is connected to a Photon server.</summary>
	Connected,
		
	/// <summary>The client is disconnecting from a Photon server.</summary>
	Disconnecting,

    /// <summary>
    /// Values are implicit, from Disconnected = 0 to this member = 4. Inserting a member renumbers
    /// every one after it.
    /// </summary>
    InitializingApplication,
}
