using System;

// Projects a GPS position (WGS84) to a map projection, as IGN computes it.
public class TelletiaGpsConverter
{
	public enum coordSystem { Lambert_2_Etendu };

	// Result of ConvertFromGPSpos, in metres
	public double myXposition;
	public double myYposition;

	private coordSystem system;

	// WGS84 ellipsoid
	private const double WGS84_A = 6378137.0;
	private const double WGS84_E2 = 0.00669437999013;

	// WGS84 -> NTF translation, in metres
	private const double NTF_TX = 168.0;
	private const double NTF_TY = 60.0;
	private const double NTF_TZ = -320.0;

	// Clarke 1880 IGN ellipsoid (NTF)
	private const double CLARKE_A = 6378249.2;
	private const double CLARKE_B = 6356515.0;

	// Lambert II etendu
	private const double LAMBERT_N = 0.7289686274;
	private const double LAMBERT_C = 11745793.39;
	private const double LAMBERT_XS = 600000.0;
	private const double LAMBERT_YS = 8199695.768;
	private const double PARIS_MERIDIAN = 0.04079234433;	// radians east of Greenwich

	public TelletiaGpsConverter(coordSystem system)
	{
		this.system = system;
	}

	// latitude and longitude in radians (WGS84)
	public void ConvertFromGPSpos(double latitude, double longitude)
	{
		switch (system)
		{
		case coordSystem.Lambert_2_Etendu:
			ToLambert2Etendu(latitude, longitude);
			break;
		}
	}

	private void ToLambert2Etendu(double latitude, double longitude)
	{
		// geographic -> geocentric on WGS84 (height 0)
		double sinLat = Math.Sin(latitude);
		double n = WGS84_A / Math.Sqrt(1 - WGS84_E2 * sinLat * sinLat);
		double x = n * Math.Cos(latitude) * Math.Cos(longitude) + NTF_TX;
		double y = n * Math.Cos(latitude) * Math.Sin(longitude) + NTF_TY;
		double z = n * (1 - WGS84_E2) * sinLat + NTF_TZ;

		// geocentric -> geographic on Clarke 1880 IGN, by iteration
		double e2 = (CLARKE_A * CLARKE_A - CLARKE_B * CLARKE_B) / (CLARKE_A * CLARKE_A);
		double p = Math.Sqrt(x * x + y * y);
		double lambda = Math.Atan2(y, x);
		double phi = Math.Atan2(z, p * (1 - e2));
		for (int i = 0; i < 20; i++)
		{
			double sinPhi = Math.Sin(phi);
			double nc = CLARKE_A / Math.Sqrt(1 - e2 * sinPhi * sinPhi);
			double next = Math.Atan2(z + e2 * nc * sinPhi, p);
			bool done = Math.Abs(next - phi) < 1e-12;
			phi = next;
			if (done)
				break;
		}

		// Lambert conic projection
		double e = Math.Sqrt(e2);
		double esin = e * Math.Sin(phi);
		double l = Math.Log(Math.Tan(Math.PI / 4 + phi / 2) * Math.Pow((1 - esin) / (1 + esin), e / 2));
		double r = LAMBERT_C * Math.Exp(-LAMBERT_N * l);
		double gamma = LAMBERT_N * (lambda - PARIS_MERIDIAN);

		myXposition = LAMBERT_XS + r * Math.Sin(gamma);
		myYposition = LAMBERT_YS - r * Math.Cos(gamma);
	}
}
