/* TorqueLimit module template (stand-in vendor content): the customer writes their code here. */
#include "TorqueLimit.h"

extern SDK_Modul_Interfaces Float32 MC_PhaseCurrent;

Float32 TorqueLimit_MaxTorque = 120.0f;
UInt8 TorqueLimit_Active = 0;

/* Limits a torque request to TorqueLimit_MaxTorque. */
Float32 TorqueLimit_Step(Float32 request)
{
    TorqueLimit_Active = (request > TorqueLimit_MaxTorque) ? 1 : 0;
    return TorqueLimit_Active ? TorqueLimit_MaxTorque : request;
}
