/*
 * Looks up whois records over raw TCP on port 43 and trims host names to their registered part.
 * Whois picks a server: a fixed registry for numeric addresses, the server given, or the TLD's
 * whois-servers.net host. It sends the name, reads until the peer closes, and, when no server was
 * given, follows one "Whois Server:" referral by calling itself once. GetRegisteredName keeps a
 * name whole except for .ca names, which are cut to two labels or to three when the middle label
 * is in the province or state lists.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace JallaVia
{
    public static class WhoisResolver
    {
        /// <summary>
        /// Captures the last three dot-separated labels; it is anchored only at the end, so
        /// "a.b.on.ca" yields "b", "on" and "ca".
        /// </summary>
        private static Regex _reThirdLevelDomain = new Regex(@"([^.]+)\.([^.]+)\.([^.]+)$", RegexOptions.Compiled);
        /// <summary>
        /// Matches a line such as "Whois Server: host" in a response and captures the host up to
        /// the line end, CR LF or LF.
        /// </summary>
        private static Regex _whoisServer = new Regex(@"whois Server:\s*([^\r\n]+)\r?\n", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        public static string Whois(string domain)
        {
            // An empty server makes the lookup choose its own server and follow a referral.
            return WhoisResolver.Whois(domain, "");
        }
        public static string Whois(string domain, string queryServer)
        {
            string dm = JallaVia.DBUtils.NullToDefault<string>(domain);
            // Empty input returns an empty string without any network access.
            if (dm.Length == 0) return "";
            if (dm.StartsWith("www.")) dm = dm.Substring(4);

            int _pos = dm.LastIndexOf('.');
            // No dot, or a dot at the very end, leaves no TLD to route on, e.g. "localhost" or
            // "example.".
            if (_pos < 0 || _pos == dm.Length - 1) throw new ArgumentException("Invalid Domain Name");

            string _Response = "";
            Socket _s = null;
            long p = 0;
            bool IsIPAddress = long.TryParse(dm.Replace(".", ""), out p);
            try
            {
                string _tld = dm.Substring(_pos + 1);
                // An IPv4 stream socket, so only IPv4 addresses of the chosen host can be reached.
                _s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                if (IsIPAddress)
                {
                    // IP addresses are looked up at ARIN
                    _s.Connect(Dns.GetHostEntry("whois.arin.net").AddressList, 43);
                }
                else
                {
                    // Let's connect using the query server
                    if (queryServer.Length > 0)
                    {
                        // The host's addresses are tried in turn, so an IPv6 one listed first is
                        // passed over for IPv4.
                        _s.Connect(Dns.GetHostEntry(queryServer).AddressList, 43);
                    }
                    else
                    {
                        // With no server given, the TLD picks one: "example.com" connects to
                        // com.whois-servers.net.
                        _s.Connect(Dns.GetHostEntry(_tld + ".whois-servers.net").AddressList, 43);
                    }
                }
                byte[] _toSend = Encoding.ASCII.GetBytes(string.Format("{0}\r\n", dm));
                _s.Send(_toSend);
                byte[] _rcvBytes = new byte[1024];
                // Receive blocks until data arrives and returns 0 once the server closes, so the
                // loop gathers the whole reply in chunks of up to 1024 bytes.
                int _Received = _s.Receive(_rcvBytes);
                while (_Received > 0)
                {
                    _Response += Encoding.ASCII.GetString(_rcvBytes, 0, _Received);
                    _Received = _s.Receive(_rcvBytes);
                }
                _s.Shutdown(SocketShutdown.Both);
                // Referrals are followed only when no server was passed in, so the nested call
                // below, which passes one, cannot recurse again.
                if (queryServer.Length == 0)
                {
                    // Follow the referral to the whois server named in the response
                    Match m = _whoisServer.Match(_Response);
                    if (m.Success)
                    {
                        // Passes the original argument, which the nested call normalizes again;
                        // its reply replaces this one, and the finally block still closes this
                        // socket.
                        return Whois(domain, m.Groups[1].Value);
                    }
                }
            }
            finally
            {
                // Closes the socket on every path, including failed DNS lookups, failed connects
                // and the referral return.
                if (null != _s) _s.Close();
            }
            return _Response;
        }

        public static string GetRegisteredName(string domain)
        {
            // Lowercasing matters because the code lists below are compared case-sensitively.
            domain = domain.ToLower();
            if (_reThirdLevelDomain.IsMatch(domain))
            {
                var ms = _reThirdLevelDomain.Matches(domain);
                var m = ms[0];

                string p1 = m.Groups[1].Value;
                string p2 = m.Groups[2].Value;
                string p3 = m.Groups[3].Value;

                if ("ca" == p3)
                {
                    if (_IsCanadianProvince(p2) || _IsUsaState(p2))
                    {
                        return string.Format("{0}.{1}.{2}", p1, p2, p3);
                    }
                    else
                    {
                        // Otherwise two labels remain: "shop.example.ca" gives "example.ca".
                        return string.Format("{0}.{1}", p2, p3);
                    }
                }
            }
            return domain;
        }
        /// <summary>
        /// True only for an exact, case-sensitive match with one of the listed two-letter codes.
        /// </summary>
        private static Boolean _IsCanadianProvince(string input)
        {
            if ("ab" == input) return true;
            else if ("bc" == input) return true;
            else if ("mb" == input) return true;
            else if ("nb" == input) return true;
            else if ("nl" == input) return true;
            else if ("ns" == input) return true;
            else if ("nt" == input) return true;
            else if ("nu" == input) return true;
            else if ("on" == input) return true;
            else if ("pe" == input) return true;
            else if ("qc" == input) return true;
            else if ("sk" == input) return true;
            else if ("yk" == input) return true;
            else return false;
        }
        /// <summary>
        /// The same exact-match test over a longer list of two-letter codes, used when the province
        /// test fails.
        /// </summary>
        private static Boolean _IsUsaState(string input)
        {
            if ("al" == input) return true;
            else if ("ak" == input) return true;
            else if ("az" == input) return true;
            else if ("ar" == input) return true;
            else if ("ca" == input) return true;
            else if ("co" == input) return true;
            else if ("ct" == input) return true;
            else if ("de" == input) return true;
            else if ("fl" == input) return true;
            else if ("ga" == input) return true;
            else if ("hi" == input) return true;
            else if ("id" == input) return true;
            else if ("il" == input) return true;
            else if ("in" == input) return true;
            else if ("ia" == input) return true;
            else if ("ks" == input) return true;
            else if ("ky" == input) return true;
            else if ("la" == input) return true;
            else if ("me" == input) return true;
            else if ("md" == input) return true;
            else if ("ma" == input) return true;
            else if ("mi" == input) return true;
            else if ("mn" == input) return true;
            else if ("ms" == input) return true;
            else if ("mo" == input) return true;
            else if ("mt" == input) return true;
            else if ("ne" == input) return true;
            else if ("nv" == input) return true;
            else if ("nh" == input) return true;
            else if ("nj" == input) return true;
            else if ("nm" == input) return true;
            else if ("ny" == input) return true;
            else if ("nc" == input) return true;
            else if ("nd" == input) return true;
            else if ("oh" == input) return true;
            else if ("ok" == input) return true;
            else if ("or" == input) return true;
            else if ("pa" == input) return true;
            else if ("ri" == input) return true;
            else if ("sc" == input) return true;
            else if ("sd" == input) return true;
            else if ("tn" == input) return true;
            else if ("tx" == input) return true;
            else if ("ut" == input) return true;
            else if ("vt" == input) return true;
            else if ("va" == input) return true;
            else if ("wa" == input) return true;
            else if ("wv" == input) return true;
            else if ("wi" == input) return true;
            else if ("wy" == input) return true;
            else if ("as" == input) return true;
            else if ("dc" == input) return true;
            else if ("fm" == input) return true;
            else if ("gu" == input) return true;
            else if ("mh" == input) return true;
            else if ("mp" == input) return true;
            else if ("pw" == input) return true;
            else if ("pr" == input) return true;
            else if ("vi" == input) return true;
            else if ("ae" == input) return true;
            else if ("aa" == input) return true;
            else if ("ap" == input) return true;
            else return false;
        }
    }
}
