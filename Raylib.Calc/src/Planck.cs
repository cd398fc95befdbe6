using System;
using System.Collections;

namespace Raylib.Calc
{
	/// <summary>
	/// Berechnungen zum Planckschen Strahlungsgesetz
	/// </summary>
	public static class Planck
	{

		//	light speed
		const double c0 = 299792458E+6;
		//	planck constant
		const double h = 6.62617e-34;
		//	Boltzmann-Konstante
		const double k = 1.380662e-23;

		//	c1 = 2.0 * PI * h * c^2
		const double c1 = 0.00037418282379404163;
		//	c2 = h * c / k
		const double c2 = 14387.850114118155;
		//	t0
		const double t0 = 273.15;
		//	c1l = c1 / PI
		const double c1l = 0.00011910609205381078;
		const double micro = 0.000001;

		/// <summary>
		/// Datenpunkt-Struktur für Funktionentabelle
		/// </summary>
		public struct DoublePoint
		{
			public double x;
			public double y;
		}

		/// <summary>
		/// Interpolation von y ggü. x in Daten-Array. Eingabelie(x,y) muss monoton steigend sein!
		/// </summary>
		/// <param name="x">Funktionswert</param>
		/// <param name="y">Ausgabewert</param>
		/// <param name="a">Datenpunktesammlung, wird von Klasse nicht verändert</param>
		public static bool InterpolY( double x, ref double y, ArrayList	a)
		{
			bool	rgret = false;

			y = 0.0;

			// The table must be sorted ascending in x. The 1E-15 tolerance lets values that equal
			// an end point after rounding still count as inside. Outside the range, y stays 0 and
			// false is returned.
			if(
				(x >= ((DoublePoint)a[0]).x - 1E-15)			&&
				(x <= ((DoublePoint)a[a.Count-1]).x + 1E-15)
				)
			{
				// Brackets x between two neighbouring points so that a[idxl].x <= x < a[idxu].x,
				// or x lies at the upper end.
				int	idxl = 0, idxu = a.Count-1, idx = idxu - idxl/2;
				while(idxu - idxl > 1)
				{
					if( x >= ((DoublePoint)a[idx]).x )
					{
						idxl = idx;
						idx += (idxu - idx) / 2;
					}
					else
					{
						idxu = idx;
						idx -= (idx - idxl) / 2;
					}
				}
				double	xl = ((DoublePoint)a[idxl]).x, yl = ((DoublePoint)a[idxl]).y;
				double	xu = ((DoublePoint)a[idxu]).x, yu = ((DoublePoint)a[idxu]).y;

				double	dx = xu - xl, dy = yu - yl;
				// A zero dx comes from duplicate x values; taking the lower point avoids dividing
				// by zero. With dy zero the result is yl either way.
				if( dx == 0.0  ||  dy == 0.0 )
					y = yl;
				else
				{
					y = yl + (x-xl) * ( dy / dx );
				}
				rgret = true;
			}

			return( rgret );
		}

		/// <summary>
		/// Spektrale Empfindlichkeit der Detektoranordnung
		/// </summary>
		/// <param name="LambdaOn">Lamba Start</param>
		/// <param name="LambdaOff">Lambda Ende</param>
		/// <param name="LambdaSteps">Anzahl der Lambda-Schritte</param>
		/// <param name="lens">Linse berücksichtigen</param>
		/// <param name="filter">FIlter berücksichtigen</param>
		/// <param name="detector">Detektor berücksichtigen</param>
		/// <param name="response">ResponseTabelle</param>
		public static bool SpectralResponse(                // spectral sensitivity of detector array
			double LambdaOn,
			double LambdaOff,
			int LambdaSteps,
			SpectralTable lens,
			SpectralTable filter,
			SpectralTable detector,
			SpectralTable response)
		{
			double	trans = 0.0;

			// Extends the band by 0.3 on each side so later integrals can shift their sample
			// points without leaving the table. Example: 8..14 becomes 7.7..14.3, and 100 steps
			// give a step of 0.066.
			double	startW = LambdaOn - 0.3;
			double	stopW = LambdaOff + 0.3;
			double	stepW = (stopW - startW) / LambdaSteps;

			// The output is cleared first, so on a false return it holds only the points computed
			// before the failing wavelength.
			response.Items.Clear();

			double	curW = startW;
			// The micro tolerance keeps stopW itself despite accumulated rounding in curW, so
			// usually LambdaSteps + 1 points are written.
			while( curW < ( stopW + micro ) )
			{
				// Each point starts at full transmission, and each table's factor is multiplied
				// in, so the order of the tables does not change the product.
				SpectralItem	st = new SpectralItem(curW, 1.0);

				// Every table must cover the whole extended band; one wavelength outside any table
				// aborts with false.
				if( !InterpolTrans(curW, ref trans, detector) )
					return( false );
				st.transmissivity *= trans;

				if( !InterpolTrans(curW, ref trans, filter) )
					return( false );
				st.transmissivity *= trans;

				if( !InterpolTrans(curW, ref trans, lens) )
					return( false );
				st.transmissivity *= trans;

				response.Add(st);

				curW += stepW;
			}

			return( true );
		}

		/// <summary>
		/// Spektrale Empfindlichkeit der Detektoranordnung für DF-Messung
		/// </summary>
		/// <param name="LambdaOn">Lamba Start</param>
		/// <param name="LambdaOff">Lambda Ende</param>
		/// <param name="LambdaSteps">Anzahl der Lambda-Schritte</param>
		/// <param name="filter">Filter berücksichtigen</param>
		/// <param name="detector">Detektor berücksichtigen</param>
		/// <param name="response">Responsetabelle</param>
		public static bool SpectralResponseDF(                // spectral sensitivity of detector array for DF measurement
			double LambdaOn,
			double LambdaOff,
			int LambdaSteps,
			SpectralTable filter,
			SpectralTable detector,
			SpectralTable response)
		{
			double	trans = 0.0;

			// Margin is 0.1 here rather than the 0.3 used when a lens is included.
			double	startW = LambdaOn - 0.1;
			double	stopW = LambdaOff + 0.1;
			double	stepW = (stopW - startW) / LambdaSteps;

			response.Items.Clear();

			double	curW = startW;
			while( curW < ( stopW + micro ) )
			{
				SpectralItem	st = new SpectralItem(curW, 1.0);

				if( !InterpolTrans(curW, ref trans, detector) )
					return( false );
				st.transmissivity *= trans;

				if( !InterpolTrans(curW, ref trans, filter) )
					return( false );
				st.transmissivity *= trans;

				response.Add(st);

				curW += stepW;
			}

			return( true );
		}

		/// <summary>
		/// Spektrale Empfindlichkeit der Detektoranordnung (voller Durchlass)
		/// </summary>
		/// <param name="LambdaOn">Lamba Start</param>
		/// <param name="LambdaOff">Lambda Ende</param>
		/// <param name="LambdaSteps">Anzahl der Lambda-Schritte</param>
		/// <param name="detector">Detektor berücksichtigen</param>
		/// <param name="response">Responsetabelle</param>
		public static bool SpectralResponseDet(
			double LambdaOn,
			double LambdaOff,
			int LambdaSteps,
			SpectralTable detector,
			SpectralTable response)
		{
			double	trans = 0.0;

			double	startW = LambdaOn - 0.1;
			double	stopW = LambdaOff + 0.1;
			double	stepW = (stopW - startW) / LambdaSteps;

			response.Items.Clear();

			double	curW = startW;
			while( curW < ( stopW + micro ) )
			{
				SpectralItem	st = new SpectralItem(curW, 1.0);

				if( !InterpolTrans(curW, ref trans, detector) )
					return( false );
				st.transmissivity *= trans;

				response.Add(st);

				curW += stepW;
			}

			return( true );
		}

		/// <summary>
		/// Spektrale Empfindlichkeit der Detektoranordnung (kein Empfindlichkeit)
		/// </summary>
		/// <param name="LambdaOn">Lamba Start</param>
		/// <param name="LambdaOff">Lambda Ende</param>
		/// <param name="LambdaSteps">Anzahl der Lambda-Schritte</param>
		/// <param name="filter">Filter berücksichtigen</param>
		/// <param name="response">Responsetabelle</param>
		public static bool SpectralResponseFilt(
			double LambdaOn,
			double LambdaOff,
			int LambdaSteps,
			SpectralTable filter,
			SpectralTable response)
		{
			double	trans = 0.0;

			double	startW = LambdaOn - 0.1;
			double	stopW = LambdaOff + 0.1;
			double	stepW = (stopW - startW) / LambdaSteps;

			response.Items.Clear();

			double	curW = startW;
			while( curW < ( stopW + micro ) )
			{
				SpectralItem	st = new SpectralItem(curW, 1.0);

				if( !InterpolTrans(curW, ref trans, filter) )
					return( false );
				st.transmissivity *= trans;

				response.Add(st);

				curW += stepW;
			}

			return( true );
		}

		/// <summary>
		/// Interpolation von spektraler Transmissivity Datenpunkt-Sammlung
		/// </summary>
		/// <param name="waveLength">Wellenlänge</param>
		/// <param name="transmissivity">Transmissivität</param>
		/// <param name="st">Empfindlichkeitstabelle, wird von Klasse nicht verändert</param>
		public static bool InterpolTrans(
			double waveLength,
			ref double transmissivity,
			SpectralTable st)
		{
			bool	rgret = false;

			transmissivity = 0.0;

			// Items must be sorted ascending by wavelength and hold at least one entry. Out of
			// range, the output stays 0 and false is returned.
			if(
				(waveLength >= st.Items[0].waveLength - 1E-15)			&&
				(waveLength <= st.Items[st.Items.Count-1].waveLength + 1E-15)
				)
			{
				// Same bracketing search as InterpolY, run on the wavelength column.
				int	idxl = 0, idxu = st.Items.Count-1, idx = idxu - idxl/2;
				while(idxu - idxl > 1)
				{
					if( waveLength >= st.Items[idx].waveLength )
					{
						idxl = idx;
						idx += (idxu - idx) / 2;
					}
					else
					{
						idxu = idx;
						idx -= (idx - idxl) / 2;
					}
				}
				double	xl = st.Items[idxl].waveLength, yl = st.Items[idxl].transmissivity;
				double	xu = st.Items[idxu].waveLength, yu = st.Items[idxu].transmissivity;

				double	dx = xu - xl, dy = yu - yl;
				// Duplicate wavelengths give dx == 0; the lower point's value is used instead of
				// dividing.
				if( dx == 0.0  ||  dy == 0.0 )
					transmissivity = yl;
				else
				{
					transmissivity = yl + (waveLength-xl) * ( dy / dx );
				}
				rgret = true;
			}

			return( rgret );
		}

		/// <summary>
		/// Berechnung DetektorSignal --> ÄquivalentTemperatur
		/// </summary>
		/// <param name="adc">Signal</param>
		/// <param name="temp">Temperatur-Äquivalent</param>
		/// <param name="adcs">Signalreihe</param>
		/// <param name="temps">Temperaturreihe</param>
		public static bool EnergyToTemp(
			int adc,
			ref double temp,
			int[]	adcs,
			double[]	temps)
		{
			bool	rgret = false;

			temp = 0.0;

			// adcs must be ascending, and temps must have at least as many entries. There is no
			// tolerance here because the signals are exact integers.
			if(
				(adc >= adcs[0])			&&
				(adc <= adcs[adcs.GetLength(0)-1])
				)
			{
				int	idxl = 0, idxu = adcs.GetLength(0)-1, idx = idxu - idxl/2;
				while(idxu - idxl > 1)
				{
					if( adc >= adcs[idx] )
					{
						idxl = idx;
						idx += (idxu - idx) / 2;
					}
					else
					{
						idxu = idx;
						idx -= (idx - idxl) / 2;
					}
				}
				double	xl = adcs[idxl], yl = temps[idxl];
				double	xu = adcs[idxu], yu = temps[idxu];

				double	dx = xu - xl, dy = yu - yl;
				if( dx == 0.0  ||  dy == 0.0 )
					temp = yl;
				else
				{
					// Linear in the signal. Example: between (1000, 20.0) and (1200, 30.0), a
					// signal of 1100 gives 25.0.
					temp = yl + (adc-xl) * ( dy / dx );
				}
				rgret = true;
			}

			return( rgret );
		}

		/// <summary>
		/// Berechnung ÄquivalentTemperatur --> DetektorSignal
		/// </summary>
		/// <param name="temp">Temperatur-Äquivalent</param>
		/// <param name="adc">Signal</param>
		/// <param name="adcs">Signalreihe</param>
		/// <param name="temps">Temperaturreihe</param>
		public static bool TempToEnergy(
			double temp,
			ref int adc,
			int[]	adcs,
			double[]	temps)
		{
			bool	rgret = false;

			adc = 0;

			// temps must be ascending, and each temperature pairs with adcs at the same index.
			if(
				(temp >= temps[0])			&&
				(temp <= temps[temps.GetLength(0)-1])
				)
			{
				int	idxl = 0, idxu = temps.GetLength(0)-1, idx = idxu - idxl/2;
				while(idxu - idxl > 1)
				{
					if( temp >= temps[idx] )
					{
						idxl = idx;
						idx += (idxu - idx) / 2;
					}
					else
					{
						idxu = idx;
						idx -= (idx - idxl) / 2;
					}
				}
				double	xl = temps[idxl], yl = adcs[idxl];
				double	xu = temps[idxu], yu = adcs[idxu];

				double	dx = xu - xl, dy = yu - yl;
				if( dx == 0.0  ||  dy == 0.0 )
					adc = (int) Math.Round( yl );
				else
				{
					// Math.Round defaults to rounding midpoints to even, so 1100.5 becomes 1100.
					adc = (int) Math.Round( yl + (temp-xl) * ( dy / dx ) );
				}
				rgret = true;
			}

			return( rgret );
		}

		/// <summary>
		/// Integral über Strahlungsspektrum bei gegebener Temperatur
		/// mit Verschiebung der Datenpunkte für Filter
		/// </summary>
		/// <param name="lambdaShift">Shift der Wellenlänge [nm]</param>
		/// <param name="wlMin">Wellenlänge Min [µm]</param>
		/// <param name="wlMax">Wellenlänge Max [µm]</param>
		/// <param name="temp">Temperatur in Grad Celsius</param>
		/// <param name="waveLengthSteps">Anzahl Wellenlängenschritte</param>
		/// <param name="ar">Empfindlichkeitskurve des Detektors, wird von Klasse nicht verändert</param>
		/// <returns>Photonenflussdichte zwischen lmin und lmax</returns>
		public static double Integral(					// Planck integral with shifted wavelength points for filter
			double lambdaShift,
			double wlMin,
			double wlMax,
			double temp,
			int waveLengthSteps,
			ArrayList	ar)
		{
			// This is a left Riemann sum. It samples wlMin up to wlMax - stepW, never wlMax
			// itself. Example: 8..14 with 600 steps samples every 0.01 from 8.00 to 13.99.
			double	y = 0.0, fw, stepW = (wlMax - wlMin) / waveLengthSteps;
			double	rg = 0.0;
			double	wl = wlMin;

			for(int n = 0; n < waveLengthSteps; n++)
			{
				// The return value is ignored. The shift in nm is converted to µm; a shifted
				// wavelength outside the table leaves y at 0, so that sample adds nothing.
				InterpolY(wl+lambdaShift/1000.0, ref y, ar);
				// Planck's law with c2 in µm·K, so wl is in µm and temp in °C is converted to
				// kelvin by adding t0.
				fw = y / ( Math.Pow(wl, 5.0) * ( Math.Exp(c2/(wl*(temp+t0)))-1.0 ) );
				rg += fw * stepW;
				wl += stepW;
			}
			// c1l is c1 divided by pi, applied once after summing rather than per sample.
			return( rg * c1l );
		}

		/// <summary>
		/// Integral über Strahlungsspektrum bei gegebener Temperatur
		/// ohne Verschiebung der Datenpunkte für Filter
		/// </summary>
		public static double Integral(					// Planck integral without shifted wavelength points
			double lambdaShift,
			double wlMin,
			double wlMax,
			double temp,
			int waveLengthSteps)
		{
			double	fw, stepW = (wlMax - wlMin) / waveLengthSteps;
			double	rg = 0.0;
			double	wl = wlMin;

			for(int n = 0; n < waveLengthSteps; n++)
			{
				// This is the same sum with a constant response of 1. lambdaShift is not used in
				// this overload.
				fw = 1.0 / ( Math.Pow(wl, 5.0) * ( Math.Exp(c2/(wl*(temp+t0)))-1.0 ) );
				rg += fw * stepW;
				wl += stepW;
			}
			return( rg * c1l );
		}

		/// <summary>
		/// Berekung von PlanckWert über differenzielle Photonenflussdichte
		/// mit Verschiedung ggü. Lambda-Achse (für Filter)
		/// </summary>
		/// <param name="filterShift">Shift der Kurve in nm</param>
		/// <param name="lambdaOn">Startwellenlänge in µm</param>
		/// <param name="lambdaOff">Endwellenlänge in µm</param>
		/// <param name="temp">Temperatur in °C</param>
		/// <param name="waveLengthSteps">Anzahl Wellenlängenschritte</param>
		/// <param name="st">Empfindlichkeitsdatenpunktesammlung, wird von Klasse nicht verändert</param>
		/// <returns>PlanckWert</returns>
		public static double PlanckCalc(				// Planck calc with shifted wavelength points for filter
			double filterShift,
			double lambdaOn,
			double lambdaOff,
			double temp,
			int waveLengthSteps,
			SpectralTable	st)
		{
			double	trans = 0.0;
			double	curW, fw, stepW = (lambdaOff - lambdaOn) / waveLengthSteps;
			double	rg = 0.0;

			curW = lambdaOn;
			for(int n = 0; n < waveLengthSteps; n++)
			{
				// The shift in nm is converted to µm and added to the sample wavelength before the
				// lookup. Out-of-table samples contribute 0.
				InterpolTrans(curW+filterShift/1000.0, ref trans, st);

				// Each term is rounded to single precision before it is summed.
				fw = (float)(trans / (Math.Pow (curW, 5.0) * (Math.Exp (c2 / (curW * (temp + t0))) - 1.0)));
				rg += fw * stepW;
				curW += stepW;
			}
			// Dividing by 1E-12 scales the result by 10^12.
			return( rg * c1l / 1E-12 );
		}

		/// <summary>
		/// Berekung von PlanckWert über differenzielle Photonenflussdichte
		/// mit Verschiedung ggü. Lambda-Achse (für Filter)
		/// </summary>
		/// <param name="filterShift">Shift der Filterkurve in nm</param>
		/// <param name="detectorShift">Shift der Detektorkurve in nm</param>
		/// <param name="lambdaOn">Startwellenlänge in µm</param>
		/// <param name="lambdaOff">Endwellenlänge in µm</param>
		/// <param name="temp">Temperatur in °C</param>
		/// <param name="waveLengthSteps">Anzahl Wellenlängenschritte</param>
		/// <param name="st">Filterempfindlichkeit-Definition, wird von Klasse nicht verändert</param>
		/// <param name="det">Detektorempfindlichkeit-Definition, wird von Klasse nicht verändert</param>
		/// <returns>PlanckWert</returns>
		public static double Planck_Det(				// Planck calc with shifted wavelength points for filter and detector
			double filterShift,							// Shift of the filter curve in [nm]
			double detectorShift,						// Shift of the detector curve in [nm]
			double lambdaOn,							// lambda on in µm
			double lambdaOff,							// lambda off in µm
			double temp,								// temperature in grad Celsius
			int waveLengthSteps,						// number of wavelength steps
			SpectralTable	st,							// spectral definition of filter
			SpectralTable	det)						// spectral definition of detector
		{
			double	trans = 0.0, dtrans = 0.0;
			double	curW, fw, stepW = (lambdaOff - lambdaOn) / waveLengthSteps;
			double	rg = 0.0;

			curW = lambdaOn;
			for(int n = 0; n < waveLengthSteps; n++)
			{
				// The filter and detector are shifted independently. A sample outside either table
				// contributes 0 because the product then contains a zero.
				InterpolTrans(curW+filterShift/1000.0, ref trans, st);
				InterpolTrans(curW+detectorShift/1000.0, ref dtrans, det);

				// Each term is rounded to single precision before it is summed.
				fw = (float)(trans*dtrans / (Math.Pow (curW, 5.0) * (Math.Exp (c2 / (curW * (temp + t0))) - 1.0)));
				rg += fw * stepW;
				curW += stepW;
			}
			return( rg * c1l / 1E-12 );
		}

	}
}
