/* Version information of the firmware (stand-in vendor content); the release build fills in the values. */
typedef unsigned int UInt32;

UInt32 PROD_M_BSW_Ver_Release = 0;
UInt32 PROD_M_BSW_Ver_Revision = 0;
UInt32 PROD_M_CalData_Ver = 0;
UInt32 PROD_M_NV1Data_Ver = 0;
UInt32 PROD_M_NV2Data_Ver = 0;
