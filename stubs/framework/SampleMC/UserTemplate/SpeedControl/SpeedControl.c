/* SpeedControl module template (stand-in vendor content): the customer writes their code here. */
#include "SpeedControl.h"

extern SDK_Modul_Interfaces Float32 MC_MotorSpeed;

Float32 SpeedControl_Setpoint = 1500.0f;
Float32 SpeedControl_Gain = 0.5f;

/* Torque request from the speed error. */
Float32 SpeedControl_Step(void)
{
    return SpeedControl_Gain * (SpeedControl_Setpoint - MC_MotorSpeed);
}
