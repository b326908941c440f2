/*
 * Declares a result type whose only member reports a Status.
 */
namespace Com.Google.Android.Gms.Common.Api
{
  public interface Result
  {
    global::Com.Google.Android.Gms.Common.Api.Status getStatus();
  }
}
