/*
 * Supplies a network-time call that returns the local clock, plus a byte-order helper.
 */
using System;
using System.Net.Sockets;

/// <summary>
/// NTPが使用不可のnintendo Switchがターゲットになったため使用不可
/// </summary>
public class NTPHelper
{
    public static DateTime GetNetworkTime(string ntpServer = "pool.ntp.org")
    {
        return DateTime.Now;
    }

    /// <summary>
    /// Reverses the low four bytes: 0x11223344 becomes 0x44332211.
    /// </summary>
    static uint SwapEndianness(ulong x)
    {
        return (uint)(((x & 0x000000ff) << 24) +
                       ((x & 0x0000ff00) << 8) +
                       ((x & 0x00ff0000) >> 8) +
                       ((x & 0xff000000) >> 24));
    }
}
