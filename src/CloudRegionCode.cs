/*
 * Integer codes for cloud regions, with none at 4 and au at 5.
 */
#pragma warning disable 1591 // this file is an internal wrapper for the webservice API of Photon


public enum CloudRegionCode : int
{
	eu = 0,
	us = 1,
	asia = 2,
	jp = 3,
	au = 5,
	none = 4,
}
