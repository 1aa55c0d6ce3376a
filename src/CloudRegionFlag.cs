/*
 * Each region owns one power-of-two bit, so several regions combine with bitwise OR.
 */
#pragma warning disable 1591 // this file is an internal wrapper for the webservice API of Photon

using System;


[Flags]
public enum CloudRegionFlag : int
{
	eu = 1,
	us = 2,
	asia = 4,
	jp = 8,
	au = 16,
}
