/*
 * Callback contract that receives a finished result constrained to the Result interface.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R : Result
	{
		void onResult (R arg_Result_1) ;
	}

}
