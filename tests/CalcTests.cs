/*
 * xUnit tests of the Raylib.Calc helpers, each pinning results to small hand-checkable inputs.
 * They cover Q-format and date conversions, power-of-two helpers, a fixed-length queue,
 * histograms, linear regression, determinants, min/max/average, a PID controller, Planck
 * interpolation, spectral response and integrals, spectral table files, and statistics. The tests
 * share no state. The Table helper builds flat spectral tables for the Planck tests, and the file
 * test uses a GUID-named temporary file that it deletes afterwards.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Raylib.Calc;
using Xunit;

namespace Raylib.Tests
{
    public class CalcTests
    {
        [Fact]
        public void ConversionsQFormatHexAndOleDate()
        {
            // Q15 of 0.5 is 0.5 * 2^15 = 16384. For 1.0 the product would be 32768, which does not
            // fit in a short, and the test expects short.MaxValue instead.
            Assert.Equal(16384, Conversions.Qshort(15, 0.5f));
            Assert.Equal(short.MaxValue, Conversions.Qshort(15, 1.0f));
            Assert.Equal(new short[] { 256, -256 }, Conversions.Qshort(8, new float[] { 1f, -1f }));
            // Unsigned Q8: 0.5 * 256 = 128, and the negative -3 is expected to give 0.
            Assert.Equal(new ushort[] { 128, 0 }, Conversions.Qushort(8, new float[] { 0.5f, -3f }));
            short[,] q2 = Conversions.Qshort(1, new float[,] { { 1f, 2f }, { 3f, 4f } });
            // With one fractional bit each value is doubled, so 4 becomes 8.
            Assert.Equal(8, q2[1, 1]);
            // This is the inverse of the first case: 16384 / 2^15 = 0.5.
            Assert.Equal(0.5f, Conversions.QtoFloat(16384, 15));
            float[] back = new float[2];
            Conversions.QtoFloat(8, new short[] { 256, -128 }, ref back);
            // 256 / 256 = 1 and -128 / 256 = -0.5.
            Assert.Equal(new float[] { 1f, -0.5f }, back);
            Assert.Equal(31, Conversions.HexStrToInt("1F"));
            // The expected values put midnight of the given day at 2.0, so noon adds half a day
            // and 0.25 is six hours.
            Assert.Equal(2.5, Conversions.DateTimeToDouble(new DateTime(1900, 1, 1, 12, 0, 0)));
            Assert.Equal(new DateTime(1900, 1, 1, 6, 0, 0), Conversions.DoubleToDateTime(2.25));
        }

        [Fact]
        public void FFTToolsPowersOfTwo()
        {
            Assert.Equal(1024, FFTTools.Pow2(10));
            // 2^31 does not fit in an int, and the test expects 0 for it.
            Assert.Equal(0, FFTTools.Pow2(31));
            Assert.True(FFTTools.IsPowerOf2(64));
            Assert.False(FFTTools.IsPowerOf2(96));
            Assert.Equal(10, FFTTools.Log2(1024));
            // For 1000, which is not a power of two, the expected 10 is the exponent of 1024, the
            // next power of two above it.
            Assert.Equal(10, FFTTools.Log2(1000));
        }

        [Fact]
        public void FixedLengthQueueDropsOldest()
        {
            FixedLengthQueue<int> q = new FixedLengthQueue<int>(3);
            for (int i = 1; i <= 5; i++)
                q.Enqueue(i);
            // With capacity 3, enqueuing 1 to 5 keeps only the last three values, oldest first.
            Assert.Equal(new[] { 3, 4, 5 }, q.ToArray());
        }

        [Fact]
        public void HistogramCountsEveryValueOfTheDataRange()
        {
            short[,] data = { { 0, 10, 20 }, { 50, 90, 100 } };
            int min, max;
            Histogram.ArrayMinMax(data, out min, out max);
            Assert.Equal(0, min);
            Assert.Equal(100, max);

            int[] h = new int[11];
            Histogram.BuildHistogram(data, ref h);
            // With min 0, max 100 and 11 bins, all six values are counted, with 0 in bin 0 and 100
            // in the last bin, 10.
            Assert.Equal(6, h.Sum());
            Assert.Equal(1, h[0]);
            Assert.Equal(1, h[10]);

            float[,] fdata = { { 0f, 94f }, { 100f, 50f } };
            float[] fh = new float[11];
            float interval;
            Histogram.BuildHistogram(fdata, ref fh, 0f, 100f, out interval);
            // The expected interval matches (100 - 0) / (11 - 1) = 10. That places 94 in bin 9 and
            // 100 in bin 10.
            Assert.Equal(10f, interval);
            Assert.Equal(1f, fh[9]);
            Assert.Equal(1f, fh[10]);
        }

        [Fact]
        public void HistogramWithGivenRangeDropsValuesOutsideIt()
        {
            short[,] data = { { -5, 0, 5, 10, 15 } };
            int[] h = new int[3];
            float interval;
            Histogram.BuildHistogram(data, ref h, 0, 10, out interval);
            Assert.Equal(5f, interval);
            // The expected interval matches 10 / (3 - 1) = 5. The values -5 and 15 fall outside
            // the range and are dropped, leaving 0, 5 and 10 one per bin.
            Assert.Equal(new[] { 1, 1, 1 }, h);
        }

        [Fact]
        public void LinearRegressionSlopeAndIntercept()
        {
            // The points (1,3), (2,5), (3,7) and (4,9) lie on y = 2x + 1, so the first array holds
            // the y values and the second the x values.
            LinearRegression lr = new LinearRegression(new double[] { 3, 5, 7, 9 }, new double[] { 1, 2, 3, 4 });
            Assert.Equal(2.0, lr.Slope, 10);
            Assert.Equal(1.0, lr.YIntercept, 10);
            // Arrays of different lengths must throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new LinearRegression(new double[] { 1 }, new double[] { 1, 2 }));
        }

        [Fact]
        public void MatrixDeterminant()
        {
            // 1*4 - 2*3 = -2.
            Assert.Equal(-2.0, Matrix.Determinant(new double[,] { { 1, 2 }, { 3, 4 } }));
            // Expanding along the first row gives 6*(-14 - 40) - 1*(28 - 10) + 1*(32 + 4) = -324 -
            // 18 + 36 = -306.
            Assert.Equal(-306.0, Matrix.Determinant(new double[,] { { 6, 1, 1 }, { 4, -2, 5 }, { 2, 8, 7 } }), 9);
            // A non-square 2x3 matrix is expected to give 0 rather than throw.
            Assert.Equal(0.0, Matrix.Determinant(new double[,] { { 1, 2, 3 }, { 4, 5, 6 } }));
        }

        [Fact]
        public void MinMaxAvgOfArraysAndModes()
        {
            MinMaxAvg m = new MinMaxAvg(new float[,] { { 1f, 5f }, { 3f, 7f } });
            Assert.Equal(1f, m.ModeVal(MinMaxAvgMode.Min));
            Assert.Equal(7f, m.ModeVal(MinMaxAvgMode.Max));
            // (1 + 5 + 3 + 7) / 4 = 4.
            Assert.Equal(4f, m.ModeVal(MinMaxAvgMode.Avg));
            // A mode value outside the defined enum members is expected to give NaN.
            Assert.True(float.IsNaN(m.ModeVal((MinMaxAvgMode)9)));
            MinMaxAvg d = new MinMaxAvg(new double[] { -2.0, 4.0 });
            // (-2 + 4) / 2 = 1.
            Assert.Equal(1f, d.Avg);
            Assert.Equal("{Min=-2, Max=4, Avg=1}", d.ToString());
        }

        [Fact]
        public void PIDOutputAndReset()
        {
            PID pid = new PID(10, 1, 0.5, 0.25, 0.5);
            // error 8: P 8 + I 0.5*4 + D 0.25*16
            Assert.Equal(14.0, pid.GetOutput(2), 10);
            // error 5: P 5 + I 0.5*6.5 + D 0.25*-6
            Assert.Equal(6.75, pid.GetOutput(5), 10);
            // After Reset the same first input must give 14 again, so nothing carried over from
            // the earlier calls may survive the reset.
            pid.Reset();
            Assert.Equal(0.0, pid.Output);
            Assert.Equal(14.0, pid.GetOutput(2), 10);
        }

        /// <summary>
        /// Builds a two-point table with the same transmissivity at both wavelengths, so the
        /// response is flat from `from` to `to`.
        /// </summary>
        private static SpectralTable Table(double from, double to, double trans)
        {
            SpectralTable t = new SpectralTable();
            t.Add(new SpectralItem(from, trans));
            t.Add(new SpectralItem(to, trans));
            return t;
        }

        [Fact]
        public void PlanckInterpolationAndSignalTables()
        {
            ArrayList a = new ArrayList();
            a.Add(new Planck.DoublePoint { x = 0, y = 0 });
            a.Add(new Planck.DoublePoint { x = 5, y = 50 });
            a.Add(new Planck.DoublePoint { x = 10, y = 150 });
            double y = 0;
            // 7.5 lies halfway between x = 5 and x = 10, so y must lie halfway between 50 and 150.
            Assert.True(Planck.InterpolY(7.5, ref y, a));
            Assert.Equal(100.0, y, 10);
            // 11 is past the last point. The failed lookup is expected to set y to 0 rather than
            // keep the 100 from before.
            Assert.False(Planck.InterpolY(11, ref y, a));
            Assert.Equal(0.0, y);

            SpectralTable st = new SpectralTable();
            st.Add(new SpectralItem(8, 0.2));
            st.Add(new SpectralItem(10, 0.6));
            st.Add(new SpectralItem(14, 0.6));
            double tr = 0;
            Assert.True(Planck.InterpolTrans(9, ref tr, st));
            // 9 is halfway between 8 and 10, giving (0.2 + 0.6) / 2 = 0.4.
            Assert.Equal(0.4, tr, 10);
            // 7 is below the table's first wavelength, 8.
            Assert.False(Planck.InterpolTrans(7, ref tr, st));

            int[] adcs = { 1000, 1200, 1600 };
            double[] temps = { 20.0, 30.0, 40.0 };
            double temp = 0;
            Assert.True(Planck.EnergyToTemp(1100, ref temp, adcs, temps));
            // ADC 1100 is halfway between 1000 and 1200, giving a temperature halfway between 20
            // and 30.
            Assert.Equal(25.0, temp, 10);
            int adc = 0;
            Assert.True(Planck.TempToEnergy(35.0, ref adc, adcs, temps));
            // 35 is halfway between 30 and 40, giving an ADC value halfway between 1200 and 1600.
            Assert.Equal(1400, adc);
            // 50 is beyond the last temperature in the table, 40.
            Assert.False(Planck.TempToEnergy(50.0, ref adc, adcs, temps));
        }

        [Fact]
        public void PlanckSpectralResponsesMultiplyTheTables()
        {
            SpectralTable response = new SpectralTable();
            // Three flat tables multiply to 0.5 * 0.5 * 0.8 = 0.2 at every point. The test expects
            // 11 items for 10 steps, with the first at 7.7, which is 0.3 below the lower limit of
            // 8.
            Assert.True(Planck.SpectralResponse(8, 14, 10, Table(7, 15, 0.5), Table(7, 15, 0.5), Table(7, 15, 0.8), response));
            Assert.Equal(11, response.Items.Count);
            Assert.Equal(7.7, response.Items[0].waveLength, 9);
            Assert.Equal(0.2, response.Items[5].transmissivity, 9);
            Assert.True(Planck.SpectralResponseDF(8, 14, 10, Table(7, 15, 0.5), Table(7, 15, 0.8), response));
            // Two flat tables give 0.5 * 0.8 = 0.4.
            Assert.Equal(0.4, response.Items[0].transmissivity, 9);
            Assert.True(Planck.SpectralResponseDet(8, 14, 10, Table(7, 15, 0.8), response));
            // A single detector table passes its 0.8 through unchanged.
            Assert.Equal(0.8, response.Items[10].transmissivity, 9);
            Assert.True(Planck.SpectralResponseFilt(8, 14, 10, Table(7, 15, 0.5), response));
            // The filter-only response is expected to start at 7.9, closer to the band than the
            // 7.7 above.
            Assert.Equal(7.9, response.Items[0].waveLength, 9);
            // A table that does not cover the widened band fails.
            Assert.False(Planck.SpectralResponseFilt(8, 14, 10, Table(8, 14, 0.5), response));
        }

        [Fact]
        public void PlanckIntegralsMatchStefanBoltzmann()
        {
            // The whole spectrum of a black body at 25 °C radiates sigma*T^4/pi per steradian.
            double expected = 5.670374e-8 * Math.Pow(298.15, 4) / Math.PI;
            SpectralTable flat = Table(0.1, 2000, 1.0);
            // Precision 0 rounds both values to whole numbers before comparing, so the wide-band
            // result only has to round to the same integer as about 142.6.
            Assert.Equal(expected, Planck.PlanckCalc(0, 0.5, 1000, 25, 400000, flat), 0);
            Assert.Equal(expected, Planck.Planck_Det(0, 0, 0.5, 1000, 25, 400000, flat, flat), 0);
            // Integral's result is multiplied by 1E12 to compare it with the other two.
            Assert.Equal(expected, Planck.Integral(0, 0.5, 1000, 25, 400000) * 1E12, 0);

            ArrayList ones = new ArrayList();
            ones.Add(new Planck.DoublePoint { x = 7, y = 1 });
            ones.Add(new Planck.DoublePoint { x = 15, y = 1 });
            // This 8 to 14 integral with no shift is the reference that the following results are
            // measured against.
            double band = Planck.Integral(0, 8, 14, 25, 600);
            // Shifts are in nm: 500 nm keeps the band inside the tables, 4000 nm moves half the
            // filter out of its table and leaves less signal.
            Assert.Equal(band, Planck.Integral(500, 8, 14, 25, 600, ones), 15);
            // Dividing by band * 1E12 turns the check into a ratio compared with 1 to six
            // decimals, which does not depend on the size of the integral.
            Assert.Equal(1, Planck.PlanckCalc(500, 8, 14, 25, 600, Table(7, 15, 1.0)) / (band * 1E12), 6);
            Assert.Equal(1, Planck.Planck_Det(500, 500, 8, 14, 25, 600, Table(7, 15, 1.0), Table(7, 15, 1.0)) / (band * 1E12), 6);
            Assert.True(Planck.PlanckCalc(4000, 8, 14, 25, 600, Table(7, 15, 1.0)) < band * 1E12);
        }

        [Fact]
        public void SpectralTableLoadsTextAndRoundTripsBytes()
        {
            string file = Path.Combine(Path.GetTempPath(), "filter_" + Guid.NewGuid().ToString("N") + ".txt");
            // The file mixes a tab-separated line, a blank line, a decimal comma in 9,5 and a
            // negative transmissivity. The expectations show the blank line skipped, 9,5 read as
            // 9.5 and -0.1 stored as 0.
            File.WriteAllText(file, "8.0\t0.5\r\n\r\n9,5 -0.1\r\n");
            try
            {
                SpectralTable t = new SpectralTable();
                t.LoadFromTextFile(file);
                Assert.Equal(2, t.Items.Count);
                Assert.Equal(9.5, t.Items[1].waveLength, 6);
                Assert.Equal(0.0, t.Items[1].transmissivity);
                // The table's Name is expected to be the file name without its extension.
                Assert.Equal(Path.GetFileNameWithoutExtension(file), t.Name);

                SpectralTable copy = new SpectralTable();
                // The items survive a round trip through ToByteArray and FromByteArray, and values
                // are compared to six decimals.
                copy.FromByteArray(t.ToByteArray());
                Assert.Equal(2, copy.Items.Count);
                Assert.Equal(0.5, copy.Items[0].transmissivity, 6);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SpectralTableMissingFileKeepsItemsAndShowsMessage()
        {
            SpectralTable t = Table(1, 2, 0.5);
            int shown = Dialogs.CloseWhileRunning(() => t.LoadFromTextFile("/nonexistent/filter.txt"));
            // The count of 1 from Dialogs.CloseWhileRunning is the message the failed load shows.
            // The load must also keep both existing items and leave Name as asserted below.
            Assert.Equal(1, shown);
            Assert.Equal(2, t.Items.Count);
            Assert.Equal("", t.Name);
        }

        [Fact]
        public void StatisticsInstanceAndStatic()
        {
            // The mean is 40 / 8 = 5. The squared deviations 9, 1, 1, 1, 0, 0, 4 and 16 sum to 32,
            // and 32 / 8 = 4, so the standard deviation is 2. The expected limits 1 and 9 equal 5
            // ∓ 2 * 2, which makes DeltaLimit 8.
            Statistics s = new Statistics(new int[] { 2, 4, 4, 4, 5, 5, 7, 9 }, 2);
            Assert.Equal(2, s.Min);
            Assert.Equal(9, s.Max);
            Assert.Equal(7, s.Delta);
            Assert.Equal(5, s.Avg);
            Assert.Equal(2, s.StdDev, 10);
            Assert.Equal(1, s.MinLimit, 10);
            Assert.Equal(9, s.MaxLimit, 10);
            Assert.Equal(8, s.DeltaLimit, 10);
            s.Clear();
            // Clear is expected to reset Max to 0.
            Assert.Equal(0, s.Max);

            Statistics f = new Statistics(new float[,] { { 1f, 3f }, { 5f, 7f } }, 1);
            Assert.Equal(4, f.Avg);
            // The mean is 4, and deviations of -3, -1, 1 and 3 give (9 + 1 + 1 + 9) / 4 = 5, hence
            // a standard deviation of sqrt(5).
            Assert.Equal(Math.Sqrt(5), f.StdDev, 6);

            short[,] img = new short[5, 5];
            img[2, 2] = 90;
            // Only the center pixel is set, to 90. The expected 10 is 90 / 9, the mean of the 3x3
            // block around the center.
            Assert.Equal(10.0, Statistics.CalcCenterAvg(img, 3));
            // 90 spread over all 25 pixels is 3.6.
            Assert.Equal(3.6, Statistics.CalcAvg(img), 10);
            int min, max; double avg;
            Statistics.CalcMinMaxAvg(new ushort[] { 4, 8 }, out min, out max, out avg);
            // min 4, max 8 and average (4 + 8) / 2 = 6.
            Assert.Equal(new[] { 4.0, 8.0, 6.0 }, new[] { (double)min, max, avg });
            // Both 4 and 8 are 2 away from the given mean of 6, so the standard deviation is 2.
            Assert.Equal(2.0, Statistics.CalcStdDev(new double[,] { { 4, 8 } }, 6.0));
            Assert.Equal(2.0, Statistics.CalcRMS(new double[] { 4, 8 }));
            // An empty array is expected to give 0 rather than NaN.
            Assert.Equal(0.0, Statistics.CalcRMS(new float[0]));

            // Totals beyond Int32.MaxValue do not wrap.
            ushort[] pixels = Enumerable.Repeat((ushort)5000, 1000000).ToArray();
            // 5000 * 1000000 = 5e9 exceeds Int32.MaxValue, which is about 2.1e9, so the average
            // comes out right only if the sum is kept in a wider type.
            ushort[,] image = new ushort[1000, 1000];
            // BlockCopy counts bytes, so 1000000 ushorts are 2000000 bytes, which fills the
            // 1000x1000 image exactly.
            Buffer.BlockCopy(pixels, 0, image, 0, 2000000);
            Assert.Equal(5000, new Statistics(image, 1).Avg);
            Assert.Equal(5000, new Statistics(pixels, 1).Avg);
            int[,] big = { { int.MaxValue, int.MaxValue } };
            // Two Int32.MaxValue values sum past the int range, yet the average must still be
            // int.MaxValue.
            Assert.Equal(int.MaxValue, new Statistics(big, 1).Avg);
            Assert.Equal(int.MaxValue, Statistics.CalcAvg(big));
            Assert.Equal(int.MaxValue, new Statistics(new[] { int.MaxValue, int.MaxValue }, 1).Avg);
        }
    }
}
