using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Conversion methods and general math properties/methods.
	/// </summary>
	public class TmMath
	{
		/// <summary>
		/// Convert the complex real and imaginary values to a Decibel value.
		/// </summary>
		public static double ConvertComplexNumberToDb(double real, double imaginary)
		{
			// This is the magnitude of the complex value, scaled as a voltage (20·log). For
			// example, 3 + 4i has magnitude 5, giving about 13.98 dB. A zero magnitude returns
			// negative infinity from Math.Log10 instead of throwing.
			double mag = Math.Sqrt(Math.Pow(real, 2.0) + Math.Pow(imaginary, 2.0));
			return 20.0 * Math.Log10(mag);
		}

		/// <summary>
		/// This method converts a voltage to a power in dBm using a 50 ohm load.
		/// </summary>
		/// <param name="volts">Volts.</param>
		/// <returns>Power in dBm.</returns>
		public static double ConvertVoltsToDbm(double volts)
		{
			// The 50 ohm default matches the other single-argument overloads. For example, 1 V
			// peak gives 10 mW, which is 10 dBm.
			return ConvertVoltsToDbm(volts, 50.0);
		}

		/// <summary>
		/// This method converts a voltage to a power in dBm.
		/// </summary>
		/// <param name="volts">Volts.</param>
		/// <param name="load">The load in ohms.</param>
		/// <returns>Power in dBm.</returns>
		public static double ConvertVoltsToDbm(double volts, double load)
		{
			// Goes through watts, so a zero voltage reaches ConvertWattsToDbm and throws there. A
			// zero load throws in ConvertVoltsToWatts.
			return ConvertWattsToDbm(ConvertVoltsToWatts(volts, load));
		}

		/// <summary>
		/// Converts a power in dBm to a voltage using a 50 ohm load.
		/// </summary>
		/// <param name="power_dBm">Power in dbm.</param>
		/// <returns>Volts.</returns>
		public static double ConvertDbmToVolts(double power_dBm)
		{
			return ConvertDbmToVolts(power_dBm, 50.0);
		}

		/// <summary>
		/// Converts a power in dBm to a voltage.
		/// </summary>
		/// <param name="power_dBm">Power in dbm.</param>
		/// <param name="load">The load in ohms.</param>
		/// <returns>Volts.</returns>
		public static double ConvertDbmToVolts(double power_dBm, double load)
		{
			// This is the inverse of ConvertVoltsToDbm. For example, 10 dBm on 50 ohms is 10 mW,
			// about 0.707 V rms, which is 1 V peak.
			return ConvertWattsToVolts(ConvertDbmToWatts(power_dBm), load);
		}

		/// <summary>
		/// Converts a power in Watts to a power in dBm.
		/// </summary>
		/// <param name="power_Watts">A double representing the power in watts.</param>
		/// <returns>A double representing the power in dBm.</returns>
		public static double ConvertWattsToDbm(double power_Watts)
		{
			// Log10 is undefined for zero and negative power, so those inputs are rejected before
			// the division.
			if (power_Watts <= 0.0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert the " + power_Watts + " watts value. The value must be positive and non-zero.");
			}

			// Referenced to 1 mW. For example, 1 W gives 30 dBm and 1 mW gives 0 dBm.
			return (10 * Math.Log10((power_Watts) / (0.001)));
		}

		/// <summary>
		/// Converts a power in dBm to a power in Watts.
		/// </summary>
		/// <param name="power_dBm">A double representing the power in dBm.</param>
		/// <returns>A double representing the power in Watts.</returns>
		public static double ConvertDbmToWatts(double power_dBm)
		{
			// Any dBm value gives a positive power. For example, 30 dBm is 1 W and -30 dBm is 1
			// µW.
			return 0.001 * Math.Pow(10, power_dBm / 10);
		}

		/// <summary>
		/// Converts a voltage to power given a load.
		/// </summary>
		/// <param name="volts">A double value in volts.</param>
		/// <param name="load">A double value for the load.</param>
		/// <returns>A double representing the power in Watts.</returns>
		public static double ConvertVoltsToWatts(double volts, double load)
		{
			// Only exactly zero is rejected here, to avoid the division.
			if (load == 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert when the load, " + load + ", is equal to zero.");
			}
			else
			{
				// Volts here means peak amplitude: P = Vpk² / (2R) = Vrms² / R. For example, 1 V
				// peak on 50 ohms is 0.01 W. This is why ConvertWattsToVolts returns rms × √2.
				return Math.Pow(volts, 2) / (2 * load);
			}
		}

		/// <summary>
		/// Converts a power to voltage given a load.
		/// </summary>
		/// <param name="power_Watts">A double value representing the power in Watts.</param>
		/// <param name="load">A double value for the load in ohms.</param>
		/// <returns>A double value for the volts.</returns>
		public static double ConvertWattsToVolts(double power_Watts, double load)
		{
			// Returns peak volts, the same convention ConvertVoltsToWatts takes, so the two
			// round-trip.
			double rmsVolts = ConvertWattsToRmsVolts(power_Watts, load);
			return ConvertRmsVoltsToVolts(rmsVolts);
		}

		/// <summary>
		/// Converts a power to peak to peak voltage given a load.
		/// </summary>
		/// <param name="power_Watts">A double value representing the power in Watts.</param>
		/// <param name="load">A double value for the load in ohms.</param>
		/// <returns>A double value for the volts.</returns>
		public static double ConvertWattsToPeakToPeakVolts(double power_Watts, double load)
		{
			// For example, 10 mW on 50 ohms is about 0.707 V rms, which is 1 V peak and 2 V peak
			// to peak.
			double volts = ConvertWattsToVolts(power_Watts, load);
			return ConvertVoltsToPeakToPeakVolts(volts);
		}

		/// <summary>
		/// Converts an rms voltage to power given a load.
		/// </summary>
		/// <param name="rmsVolts">A double representing the rms volts.</param>
		/// <param name="load">A double value for the load in ohms.</param>
		/// <returns>A double representing the power in Watts.</returns>
		public static double ConvertRmsVoltsToWatts(double rmsVolts, double load)
		{
			if (load == 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert when the load, " + load + ", is equal to zero.");
			}
			else
			{
				// No factor of 2 here because the input is already rms. For example, 1 V rms on 50
				// ohms is 20 mW.
				return Math.Pow(rmsVolts, 2) / load;
			}
		}

		/// <summary>
		/// Converts a power to rms voltage given a load.
		/// </summary>
		/// <param name="power_Watts">A double value representing the power in Watts.</param>
		/// <param name="load">A double value for the load in ohms.</param>
		/// <returns>A double value for the rms volts.</returns>
		public static double ConvertWattsToRmsVolts(double power_Watts, double load)
		{
			// Non-positive power is rejected. The next check rejects only a negative load, so a
			// zero load passes and returns 0 V.
			if (power_Watts <= 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert the " + power_Watts + " watts value. The value must be a positive and non-zero.");
			}
			if (load < 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert when the load, " + load + ", is negative. The value must be non-negative.");
			}

			// P = Vrms² / R, rearranged. For example, 20 mW on 50 ohms gives 1 V rms.
			return Math.Sqrt(load * power_Watts);
		}

		/// <summary>
		/// Converts voltage to rms voltage.
		/// </summary>
		/// <param name="volts">A double value in volts.</param>
		/// <returns>A double value in rms volts.</returns>
		public static double ConvertVoltsToRmsVolts(double volts)
		{
			// This assumes a sine wave. For example, 1 V peak is about 0.707 V rms.
			return volts / Math.Sqrt(2.0);
		}

		/// <summary>
		/// Converts rms voltage to voltage.
		/// </summary>
		/// <param name="rmsVolts">A double value in rms volts..</param>
		/// <returns>A double value in volts.</returns>
		public static double ConvertRmsVoltsToVolts(double rmsVolts)
		{
			return rmsVolts * Math.Sqrt(2.0);
		}

		/// <summary>
		/// Converts peak to peak voltage to voltage.
		/// </summary>
		public static double ConvertPeakToPeakVoltsToVolts(double peakToPeakVoltage)
		{
			// Peak is half of peak-to-peak. For example, 2 V peak to peak is 1 V peak.
			return peakToPeakVoltage / 2;
		}

		/// <summary>
		/// Converts voltage to peak to peak voltage.
		/// </summary>
		public static double ConvertVoltsToPeakToPeakVolts(double voltage)
		{
			return voltage * 2;
		}

		/// <summary>
		/// Converts peak to peak voltage to rms voltage.
		/// </summary>
		public static double ConvertPeakToPeakVoltsToRmsVolts(double peakToPeakVoltage)
		{
			// For example, 2 V peak to peak is 1 V peak, about 0.707 V rms.
			double volts = ConvertPeakToPeakVoltsToVolts(peakToPeakVoltage);
			return ConvertVoltsToRmsVolts(volts);
		}

		/// <summary>
		/// Converts rms voltage to peak to peak voltage.
		/// </summary>
		public static double ConvertRmsVoltsToPeakToPeakVolts(double rmsVolts)
		{
			// For example, 0.707 V rms is 1 V peak, about 2 V peak to peak.
			double volts = ConvertRmsVoltsToVolts(rmsVolts);
			return ConvertVoltsToPeakToPeakVolts(volts);
		}

		/// <summary>
		/// Convert a voltage uncertainty ratio into a db uncertainty and lower uncertainty. This is generally used when converting uncertainty in linear units to db.
		/// For example, if you have some measurement in the direction of voltage with some voltage uncertainty ratio you can 
		/// to determine what the voltage measurement is and what the uncertainty is in dB. This may be a measurement in the form of 125mV +/- 2%. This method
		/// will return 20*Log10(1 + 0.02mV) for the upper db uncertainty and 20*Log10(1 - 0.02mV) for the lower db uncertainty. These values can then be used 
		/// as an input for the ConvertVoltsRatioToDb method.
		/// </summary>
		/// <param name="uncertaintyRatio">A double representing the uncertainty ratio.</param>
		/// <param name="upperDbUncertainty">A double representing the db uncertainty for the positive direction.</param>
		/// <param name="lowerDbUncertainty">A double representing the db uncertainty for the negative direction.</param>
		public static void ConvertVoltsUncertaintyRatioToDbUncertainties(double uncertaintyRatio, out double upperDbUncertainty, out double lowerDbUncertainty)
		{
			// The upper bound uses voltage scaling. For example, a ratio of 0.02 gives
			// 20·log10(1.02), about +0.172 dB.
			upperDbUncertainty = 20 * Math.Log10(1 + uncertaintyRatio);
			// At a ratio of 1 or more, 1 - ratio is zero or negative, and Log10 would give
			// negative infinity or NaN. The lower bound is pinned to negative infinity so it is
			// never NaN.
			if (uncertaintyRatio >= 1)
			{
				lowerDbUncertainty = double.NegativeInfinity;
			}
			else
			{
				// For example, a ratio of 0.02 gives 20·log10(0.98), about -0.175 dB. The lower
				// bound is slightly larger in magnitude than the upper.
				lowerDbUncertainty = 20 * Math.Log10(1 - uncertaintyRatio);
			}
		}

		/// <summary>
		/// Convert a power uncertainty ratio into a db uncertainty and lower uncertainty. This is generally used when converting uncertainty in linear units to db.
		/// For example, if you have some measurement in the direction of power with some squared uncertainty ratio you can 
		/// to determine what the power measurement is and what the uncertainty is in dB. This may be a measurement in the form of 98.763mW +/- 2%. This method
		/// will return 10*Log10(1 + 0.02mW) for the upper db uncertainty and 10*Log10(1 - 0.02mW) for the lower db uncertainty. These values can then be used 
		/// as an input for the ConvertWattsRatioToDb method.
		/// </summary>
		/// <param name="uncertaintyRatio">A double representing the uncertainty ratio.</param>
		/// <param name="upperDbUncertainty">A double representing the db uncertainty for the positive direction.</param>
		/// <param name="lowerDbUncertainty">A double representing the db uncertainty for the negative direction.</param>
		public static void ConvertWattsUncertaintyRatioToDbUncertainties(double uncertaintyRatio, out double upperDbUncertainty, out double lowerDbUncertainty)
		{
			// This is the power form of the voltage version. For example, a ratio of 0.02 gives
			// about +0.086 dB.
			upperDbUncertainty = 10 * Math.Log10(1 + uncertaintyRatio);
			// The same guard as the voltage version keeps NaN out of the lower bound when the
			// ratio is 1 or more.
			if (uncertaintyRatio >= 1)
			{
				lowerDbUncertainty = double.NegativeInfinity;
			}
			else
			{
				// For example, a ratio of 0.02 gives 10·log10(0.98), about -0.088 dB.
				lowerDbUncertainty = 10 * Math.Log10(1 - uncertaintyRatio);
			}
		}

		/// <summary>
		/// Convert a voltage uncertainty ratio into a db uncertainty. This is generally used when converting uncertainty in linear units to db.
		/// For example, if you have some measurement in the direction of voltage with some voltage uncertainty ratio you can 
		/// to determine what the voltage measurement is and what the uncertainty is in dB. This may be a measurement in the form of 125mV +/- 2%. This method
		/// will return 20*Log10(1 + 0.02mV) for the db uncertainty.
		/// </summary>
		/// <param name="uncertaintyRatio">A double representing the uncertainty ratio.</param>
		/// <returns>A double representing the uncertainty in db</returns>
		public static double ConvertVoltsUncertaintyRatioToApproximateDbUncertainty(double uncertaintyRatio)
		{
			// Only the upper bound is returned. A ratio of -1 or less gives negative infinity or
			// NaN, not an exception.
			return 20 * Math.Log10(1 + uncertaintyRatio);
		}

		/// <summary>
		/// Convert an approximate db uncertainty to a voltage uncertainty ratio. Approximate db uncertainty is the value you get by calling ConvertVoltsUncertaintyRatioToApproximateDbUncertainty. This function will reverse that process and give you your uncertaintyRatio.
		/// </summary>
		/// <param name="approximateDbUncertainty"></param>
		/// <returns>the uncertainty ratio</returns>
		public static double ConvertApproximateDbUncertaintyToVoltsUncertaintyRatio(double approximateDbUncertainty)
		{
			// This is the exact inverse of the voltage approximation. For example, 0.172 dB gives
			// about 0.02.
			return Math.Pow(10, approximateDbUncertainty / 20.0) - 1;
		}

		/// <summary>
		/// Convert a power uncertainty ratio into a db uncertainty. This is generally used when converting uncertainty in linear units to db.
		/// For example, if you have some measurement in the direction of power with some squared uncertainty ratio you can 
		/// to determine what the power measurement is and what the uncertainty is in dB. This may be a measurement in the form of 98.763mW +/- 2%. This method
		/// will return 10*Log10(1 + 0.02mW) for the db uncertainty.
		/// </summary>
		/// <param name="uncertaintyRatio">A double representing the uncertainty ratio.</param>
		/// <returns>A double representing the uncertainty in db</returns>
		public static double ConvertWattsUncertaintyRatioToApproximateDbUncertainty(double uncertaintyRatio)
		{
			// Power scaling (10·log). For example, a ratio of 0.02 gives about 0.086 dB.
			return 10 * Math.Log10(1 + uncertaintyRatio);
		}

		/// <summary>
		/// Convert an approximate db uncertainty to a watts uncertainty ratio. Approximate db uncertainty is the value you get by calling ConvertWattsUncertaintyRatioToApproximateDbUncertainty. This function will reverse that process and give you your uncertaintyRatio.
		/// </summary>
		/// <param name="approximateDbUncertainty"></param>
		/// <returns>The uncertainty ratio</returns>
		public static double ConvertApproximateDbUncertaintyToWattsUncertaintyRatio(double approximateDbUncertainty)
		{
			// This is the exact inverse of the power approximation. For example, 0.086 dB gives
			// about 0.02.
			return Math.Pow(10, approximateDbUncertainty / 10) - 1;
		}

		/// <summary>
		/// Convert a linear ratio (voltage or power based) to a db value using 10 * Math.Log10(linearRatio).
		/// </summary>
		/// <param name="linearRatio">A double representing the linear ratio.</param>
		/// <returns>A double representing the equivalent ratio in dB.</returns>
		public static double ConvertLinearRatioToDb(double linearRatio)
		{
			// Non-positive ratios have no logarithm, so they are rejected instead of returning
			// infinity or NaN.
			if (linearRatio <= 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert the " + linearRatio + " ratio value. The value must be positive and non-zero.");
			}

			// Uses the power convention, so a ratio of 2 gives about 3.01 dB. Voltage ratios need
			// ConvertVoltsRatioToDb for 20·log.
			return 10 * Math.Log10(linearRatio);
		}

		/// <summary>
		/// Convert a voltage ratio to a db value using 20 * Math.Log10(linearRatio).
		/// </summary>
		/// <param name="linearRatio">A double representing the linear ratio.</param>
		/// <returns>A double representing the equivalent ratio in dB.</returns>
		public static double ConvertVoltsRatioToDb(double linearRatio)
		{
			if (linearRatio <= 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert the " + linearRatio + " ratio value. The value must be positive and non-zero.");
			}

			// For example, a voltage ratio of 2 gives about 6.02 dB and 0.5 gives about -6.02 dB.
			return 20 * Math.Log10(linearRatio);
		}

		/// <summary>
		/// Convert a power ratio to a db value using 10 * Math.Log10(linearRatio).
		/// </summary>
		/// <param name="linearRatio">A double representing the linear ratio.</param>
		/// <returns>A double representing the equivalent ratio in dB.</returns>
		public static double ConvertWattsRatioToDb(double linearRatio)
		{
			if (linearRatio <= 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert the " + linearRatio + " ratio value. The value must be positive and non-zero.");
			}

			// For example, a power ratio of 2 gives about 3.01 dB.
			return 10 * Math.Log10(linearRatio);
		}

		/// <summary>
		/// Convert a linear ratio (voltage or power based) to a DbLoss value using -10 * Math.Log10(linearRatio).
		/// </summary>
		/// <param name="linearRatio">A double representing the linear ratio.</param>
		/// <returns>A double representing the equivalent loss ratio in dB.</returns>
		public static double ConvertLinearRatioToDbLoss(double linearRatio)
		{
			// Loss is positive for ratios below 1. For example, 0.5 gives about 3.01 dB of loss.
			// Non-positive ratios throw in ConvertLinearRatioToDb.
			return -TmMath.ConvertLinearRatioToDb(linearRatio);
		}

		/// <summary>
		/// Convert a dB ratio to a linear ratio using Math.Pow(10, db / 10.0 ).
		/// </summary>
		/// <param name="db">A double representing the dB ratio.</param>
		/// <returns>A double representing the linear ratio.</returns>
		public static double ConvertDbToLinearRatio(double db)
		{
			// Power convention. For example, 3 dB gives about 2.0 and -10 dB gives 0.1.
			return Math.Pow(10.0, db / 10.0);
		}

		/// <summary>
		/// Convert a dB Loss ratio to a linear ratio using Math.Pow(10, dbLoss / 10.0 ).
		/// </summary>
		/// <param name="db">A double representing the Loss dB ratio.</param>
		/// <returns>A double representing the linear ratio.</returns>
		public static double ConvertDbLossToLinearRatio(double db)
		{
			// For example, 3 dB of loss gives about 0.5.
			return TmMath.ConvertDbToLinearRatio(-db);
		}

		/// <summary>
		/// Convert a reflection coefficent to VSWR.
		/// </summary>
		/// <param name="reflectionCoefficient">A double representing the reflection coefficient.</param>
		/// <returns>A double representing the VSWR.</returns>
		public static double ConvertReflectionCoefficientToVswr(double reflectionCoefficient)
		{
			// For example, 0.2 gives a VSWR of 1.5. At exactly 1.0 the double division gives
			// positive infinity rather than throwing.
			return (1.0 + reflectionCoefficient) / (1.0 - reflectionCoefficient);
		}

		/// <summary>
		/// Convert a VSWR to a reflection coefficient.
		/// </summary>
		/// <param name="vswr">A double representing the VSWR.</param>
		/// <returns>A double representing the reflection coefficient.</returns>
		public static double ConvertVswrToReflectionCoefficient(double vswr)
		{
			// The inverse of the VSWR conversion. For example, 1.5 gives 0.2 and a VSWR of 1 gives
			// 0.
			return (vswr - 1.0) / (vswr + 1.0);
		}

		/// <summary>
		/// Convert a return loss dB value to a reflectionCoefficient.
		/// </summary>
		/// <param name="db">A double representing the return loss in dB.</param>
		/// <returns>A double representing the reflection coefficient.</returns>
		public static double ConvertReturnLossDbToReflectionCoefficient(double db)
		{
			// Voltage scaling with a sign flip, so a positive return loss gives a coefficient
			// below 1. For example, 20 dB gives 0.1.
			return Math.Pow(10.0, db / -20.0);
		}

		/// <summary>
		/// Convert a reflection coefficient to a return loss dB value.
		/// </summary>
		/// <param name="reflectionCoeff">A double representing the reflection coefficient.</param>
		/// <returns>A double representing the return loss in dB.</returns>
		public static double ConvertReflectionCoefficientToReturnLossDb(double reflectionCoeff)
		{
			// Log10 is undefined for zero and negative coefficients, so they are rejected.
			if (reflectionCoeff <= 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert the " + reflectionCoeff + " reflection coefficient value. The value must be positive and non-zero.");
			}

			// For example, 0.1 gives a return loss of 20 dB.
			return -20.0 * Math.Log10(reflectionCoeff);
		}

		/// <summary>
		/// Convert an insertion loss dB value to a transmissionCoefficient.
		/// </summary>
		/// <param name="db">A double representing the insertion loss in dB.</param>
		/// <returns>A double representing the transmission coefficient.</returns>
		public static double ConvertInsertionLossDbToTransmissionCoefficient(double db)
		{
			// The same formula as return loss. For example, 6 dB gives about 0.501.
			return Math.Pow(10.0, db / -20.0);
		}

		/// <summary>
		/// Convert a transmission coefficient to a insertion loss dB value.
		/// </summary>
		/// <param name="transmissionCoeff">A double representing the transmission coefficient.</param>
		/// <returns>A double representing the insertion loss in dB.</returns>
		public static double ConvertTransmissionCoefficientToInsertionLossDb(double transmissionCoeff)
		{
			// Zero and negative coefficients are rejected because Log10 is undefined for them.
			if (transmissionCoeff <= 0)
			{
				throw new ArgumentOutOfRangeException("Cannot convert the " + transmissionCoeff + " transmission coefficient value. The value must be positive and non-zero.");
			}

			// For example, a coefficient of 0.5 gives about 6.02 dB of insertion loss.
			return -20.0 * Math.Log10(transmissionCoeff);
		}
	}
}
