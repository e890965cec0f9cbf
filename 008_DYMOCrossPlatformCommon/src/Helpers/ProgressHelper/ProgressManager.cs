using System;

namespace DYMO.CrossPlatform.Common.Helpers.ProgressHelper
{
    /// <summary>
    /// Progress manager provides progress parts for async methods. Async method progress must be a range between 0 and 100, but
    /// parent progress indicator could have a more complex progress model.
    /// </summary>
    public class ProgressManager
    {
        private readonly IProgress<double> _rootProgress;

        /// <summary>
        /// Manager constructor
        /// </summary>
        /// <param name="progress">A indicator instance that need to manage</param>
        public ProgressManager(IProgress<double> progress)
        {
            _rootProgress = progress;
        }

        /// <summary>
        /// Get a progress part that could be passed to an async method.
        /// </summary>
        /// <param name="outputMin">Min output value</param>
        /// <param name="outputMax">Max output value</param>
        /// <param name="inputMin">Method's progress model minimum</param>
        /// <param name="inputMax">Method's progress model maximum</param>
        /// <returns>Progress indicator for async method</returns>
        public IComplexProgress GetProgressPart(double outputMin, double outputMax, double inputMin = 0.0, double inputMax = 100.0)
        {
            var part = new ProgressPart(_rootProgress, outputMin, outputMax, inputMin, inputMax);
            // Reporting inputMin at once moves the parent to outputMin as soon as the part is
            // handed out.
            part.Report(inputMin); // Default value
            return part;
        }

        /// <summary>
        /// Maps a value in [inputMin, inputMax] linearly onto [outputMin, outputMax] of the parent,
        /// clamping at both ends.
        /// </summary>
        private class ProgressPart : IComplexProgress
        {
            private readonly double _outputMin;
            private readonly double _outputMax;
            private readonly double _inputMin;
            private readonly double _inputMax;
            private readonly double _coefficient;
            private IProgress<double> _parentProgress;

            public ProgressPart(IProgress<double> parentProgress, double outputMin, double outputMax, double inputMin = 0.0, double inputMax = 100.0)
            {
                if (outputMax < outputMin)
                {
                    throw new ArgumentException("outputMax should be not less than outputMin");
                }

                // Equal input bounds are rejected, because they would make the coefficient divide
                // by zero.
                if (inputMax <= inputMin)
                {
                    throw new ArgumentException("inputMax should be greater than inputMin");
                }

                _outputMin = outputMin;
                _outputMax = outputMax;
                _inputMin = inputMin;
                _inputMax = inputMax;
                // Example: output 20–60 over input 0–100 gives 0.4, so an input of 50 reports 40.
                _coefficient = (_outputMax - _outputMin) / (_inputMax - _inputMin);
                _parentProgress = parentProgress;
            }

            public void Report(double value)
            {
                if (value <= _inputMin)
                {
                    _parentProgress?.Report(_outputMin);
                    return;
                }

                if (value >= _inputMax)
                {
                    _parentProgress?.Report(_outputMax);
                    return;
                }

                _parentProgress?.Report(_outputMin + _coefficient * (value - _inputMin));
            }

            public void Dispose()
            {
                // Disposing forces the part to report its maximum, then detaches it so that later
                // Report calls do nothing.
                Report(_inputMax); // Set progress to max value as task is finished
                _parentProgress = null;
            }
        }
    }
}
