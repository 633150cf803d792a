/*
 * Pairs a success flag with a message for a license check.
 */
using UnityEngine;

public class LicenseCheckResponse {
  public bool isOk;
  public string msg;
  
  public LicenseCheckResponse(bool i, string m) {
    isOk = i;
    msg = m;
  }
}
