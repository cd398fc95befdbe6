/*
 * A discrete PID controller. Each GetOutput call takes a measured value, updates the error, its
 * running integral and its change since the previous call (both scaled by the fixed step dt), and
 * returns the weighted sum. Reset clears that state.
 */
namespace Raylib.Calc
{
    public class PID
    {
        public double SetPoint;
        public readonly double Kp;
        public readonly double Ki;
        public readonly double Kd;

        private double error;
        private double integral;
        private double derivative;
        private double dt;
        private double output;


        public PID(double SetPoint, double Kp, double Ki, double Kd, double dt)
        {
            this.SetPoint = SetPoint;
            this.Kp = Kp;
            this.Ki = Ki;
            this.Kd = Kd;
            this.dt = dt;

            Reset();
        }

        public void Reset()
        {
            error = 0;
            integral = 0;
            derivative = 0;
            output = 0;
        }


        /// <summary>
        /// Calculate the PID output and return its value.
        /// </summary>
        public double GetOutput(double NewValue)
        {
            // Example right after Reset: with SetPoint 10, value 8 and dt 0.5, the previous error
            // is 0, so error is 2, integral is 1 and derivative is 4.
            double preverror = error;
            error = SetPoint - NewValue;

            integral = integral + (error * dt);
            derivative = (error - preverror) / dt;

            output = (Kp * error) + (Ki * integral) + (Kd * derivative);

            return output;
        }

        public double Output
        {
            get
            {
                return output;
            }
        }

        public double Error
        {
            get
            {
                return error;
            }
        }
    }

}
