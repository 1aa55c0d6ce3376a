/*
 * Byte-backed authentication kinds numbered 0 to 2, with None at the byte maximum 255.
 */
#pragma warning disable 1591 // this file is an internal wrapper for the webservice API of Photon
public enum CustomAuthenticationType : byte
{
	Custom = 0,
	Steam = 1,
	Facebook = 2,
	None = 255
}
