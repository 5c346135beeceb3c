using System;

namespace DentrixConverter.Conversion {
  /// <summary>
  /// Provides ability to determine how much time is remaining during an operation.
  /// </summary>
  internal class ProgressTimeEstimator {
    /// <summary>
    /// The time delegate for handling callbacks about timing estimation.
    /// </summary>
    /// <param name="elasped">The time elapsed since the estimator was started.</param>
    /// <param name="remaining">The time left until completion of the job.</param>
    public delegate void ProgressUpdateEventHandler(TimeSpan elasped, TimeSpan remaining);
    /// <summary>
    /// How often in samples that the time estimator should provide callbacks.
    /// </summary>
    private const int SamplingInterval = 5;
    /// <summary>
    /// The event handler for hooking the ProgressUpdate event.
    /// </summary>
    private ProgressUpdateEventHandler _progressUpdate;
    /// <summary>
    /// Readonly parameter storing the start time.
    /// </summary>
    private readonly long _startTime;
    /// <summary>
    /// Number of samples processed.
    /// </summary>
    private long _samplesProcessed;
    /// <summary>
    /// Stores the number of samples to process.
    /// </summary>
    private readonly int _numberOfSamples;
    /// <summary>
    /// Raised periodically with the elapsed and estimated remaining time.
    /// </summary>
    public event ProgressUpdateEventHandler ProgressUpdate {
      // Lock on this instance so that concurrent subscribe and unsubscribe calls do not lose
      // handlers.
      add { lock (this) { _progressUpdate += value; } }
      remove { lock (this) { _progressUpdate -= value; } }
    }
    /// <summary>
    /// Used to construct our progress estimator.
    /// </summary>
    /// <param name="numberOfSamples">Number of samples until completion.</param>
    public ProgressTimeEstimator(int numberOfSamples) {
      _numberOfSamples = numberOfSamples;
      _startTime = DateTime.Now.Ticks;
    }
    /// <summary>
    /// Call processed every sample to determine if we need to callout how much remaining time is left.
    /// </summary>
    public void SampleProcessed() {
      // Estimates only on every fifth sample, so updates come at samples 5, 10, and so on, and the
      // count can never be zero when it is used.
      if ((++_samplesProcessed % SamplingInterval) == 0) {
        var elasped = DateTime.Now.Ticks - _startTime;
        // The average is taken over the whole run; for example 5 samples in 10 s gives 2 s per
        // sample, so 95 samples remaining gives 190 s.
        var approximateTimePerSample = ((float)elasped) / (_samplesProcessed);
        // If more samples are processed than were declared, this goes negative and the reported
        // remaining time becomes negative.
        var remainingNumberOfSamples = _numberOfSamples - _samplesProcessed;
        var timeRemaining = ((long)approximateTimePerSample) * remainingNumberOfSamples;
        // This is not thread-safe: the handler field is read twice without the lock, and the
        // sample count is incremented without synchronization.
        if (_progressUpdate != null)
          _progressUpdate(new TimeSpan(elasped), new TimeSpan(timeRemaining));
      }
    }
  }
}
