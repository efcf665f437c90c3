/*
 * Converts strings to bool, float, ushort and IP addresses, and returns a fallback value instead
 * of throwing.
 */
using System;
using System.Globalization;
using System.Net;

namespace Bradetix.ProfileEditor
{
  public static class SafeParser
  {
    public static Boolean ToBoolean (string strToParse)
    {
      // Null counts as empty, and case and outer spaces are ignored, so " TRUE " and "1" give true
      // and anything else gives false.
      var str = (strToParse ?? "").Trim ().ToLower ();
      return str == "true" || str == "1";
    }

    public static float? ToFloat (string strToParse)
    {
      try {
        // A comma becomes the invariant ".", so "1,5" parses as 1.5, but "1,000.5" becomes
        // "1.000.5" and returns null.
        var str = strToParse.Replace (",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
        return float.Parse (str, CultureInfo.InvariantCulture);
      } catch (Exception) {

      }
      return null;
    }

    public static string ToString(float number)
    {
      try {
        return number.ToString(CultureInfo.InvariantCulture);
      } catch (Exception) {
        
      }
      return string.Empty;
    }

    public static ushort? ToUShort (string strToParse)
    {
      try {
        return ushort.Parse (strToParse);
      } catch (Exception) {
        
      }
      return null;
    }

    public static IPAddress LongStringToIpAddress(string ipAddress)
    {
      try
      {
        return new IPAddress((uint)IPAddress.NetworkToHostOrder(Int32.Parse(ipAddress)));
      }
      catch (Exception)
      {
      }
      return new IPAddress(0);
    }

    public static long IpAddressToLongString(string ip)
    {
      try {
        return IPAddress.HostToNetworkOrder(BitConverter.ToInt32(IPAddress.Parse(ip).GetAddressBytes(), 0));
      } catch (Exception) {
      }
      return 0;
    }

  }
}
