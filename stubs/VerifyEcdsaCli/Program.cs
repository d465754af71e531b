// Stand-in for verify_ecdsa_cli.exe, the outside command-line verifier of originality signatures
// that the DAOs of ActionService start beside the program as
//     verify_ecdsa_cli.exe <UID hex> <UID length> <signature hex> <public key hex> <curve name>
// It checks the ECDSA signature r||s over the UID bytes themselves (the signed "hash" is the raw
// UID) with the uncompressed public key 04||X||Y on secp128r1 or secp224r1, whose curves are built
// from their SEC 2 domain parameters, and prints "success", or "failure" when the signature does
// not verify or the arguments are wrong.
using System;
using System.Security.Cryptography;

namespace VerifyEcdsaCli
{
    /// <summary>
    /// The verifier's entry point.
    /// </summary>
    public static class Program
    {
        #region Main

        public static int Main(string[] args)
        {
            bool verified;
            try
            {
                verified = Verify(args);
            }
            catch (Exception)
            {
                // Hex that does not parse, a length that is no number, a point off the curve.
                verified = false;
            }
            Console.WriteLine(verified ? "success" : "failure");
            return verified ? 0 : 1;
        }

        #endregion

        #region Verification

        /// <summary>
        /// True when the arguments are whole and the signature verifies.
        /// </summary>
        private static bool Verify(string[] args)
        {
            ECCurve curve;
            if (args.Length != 5 || !TryGetCurve(args[4], out curve))
            {
                return false;
            }
            byte[] uid = Convert.FromHexString(args[0]);
            byte[] signature = Convert.FromHexString(args[2]);
            byte[] publicKey = Convert.FromHexString(args[3]);
            int size = curve.Prime.Length;
            if (uid.Length != int.Parse(args[1]) || signature.Length != 2 * size
                || publicKey.Length != 1 + 2 * size || publicKey[0] != 0x04)
            {
                return false;
            }

            ECParameters parameters = new ECParameters();
            parameters.Curve = curve;
            parameters.Q = new ECPoint { X = publicKey[1..(1 + size)], Y = publicKey[(1 + size)..] };
            using (ECDsa ecdsa = ECDsa.Create(parameters))
            {
                return ecdsa.VerifyHash(uid, signature);
            }
        }

        /// <summary>
        /// The named curve from its SEC 2 domain parameters (p, a, b, G, n; the cofactor h is 1).
        /// </summary>
        private static bool TryGetCurve(string name, out ECCurve curve)
        {
            switch (name)
            {
                case "secp128r1":
                    curve = CreateCurve("FFFFFFFDFFFFFFFFFFFFFFFFFFFFFFFF",
                                        "FFFFFFFDFFFFFFFFFFFFFFFFFFFFFFFC",
                                        "E87579C11079F43DD824993C2CEE5ED3",
                                        "161FF7528B899B2D0C28607CA52C5B86",
                                        "CF5AC8395BAFEB13C02DA292DDED7A83",
                                        "FFFFFFFE0000000075A30D1B9038A115");
                    return true;
                case "secp224r1":
                    curve = CreateCurve("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF000000000000000000000001",
                                        "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFFFFFFFFFFFFFFFFFFFFE",
                                        "B4050A850C04B3ABF54132565044B0B7D7BFD8BA270B39432355FFB4",
                                        "B70E0CBD6BB4BF7F321390B94A03C1D356C21122343280D6115C1D21",
                                        "BD376388B5F723FB4C22DFE6CD4375A05A07476444D5819985007E34",
                                        "FFFFFFFFFFFFFFFFFFFFFFFFFFFF16A2E0B8F03E13DD29455C5C2A3D");
                    return true;
                default:
                    curve = new ECCurve();
                    return false;
            }
        }

        private static ECCurve CreateCurve(string p, string a, string b, string gx, string gy, string n)
        {
            ECCurve curve = new ECCurve();
            curve.CurveType = ECCurve.ECCurveType.PrimeShortWeierstrass;
            curve.Prime = Convert.FromHexString(p);
            curve.A = Convert.FromHexString(a);
            curve.B = Convert.FromHexString(b);
            curve.G = new ECPoint { X = Convert.FromHexString(gx), Y = Convert.FromHexString(gy) };
            curve.Order = Convert.FromHexString(n);
            curve.Cofactor = new byte[] { 0x01 };
            return curve;
        }

        #endregion
    }
}
