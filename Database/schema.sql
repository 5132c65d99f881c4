-- Database AWS_V5: the tables and the view the program reads and writes (SQL Server T-SQL).
-- Types follow the values the code writes and the casts it makes when reading; columns the INSERTs leave
-- out but later filter on carry DEFAULTs. Corp / MachineID / BU_Code are the integrated-mode columns.
USE [AWS_V5]
GO

-- ===================== work orders / production =====================
CREATE TABLE [dbo].[t_MFG_WorkOrder](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[WorkOrderNo] [nvarchar](50) NULL,
	[WOGUID] [nvarchar](32) NULL,
	[BU_Code] [nvarchar](50) NULL,
	[Corp] [nvarchar](50) NULL,
	[FormDate] [date] NULL,
	[ProductNo] [nvarchar](50) NULL,
	[FormulaGUID] [nvarchar](32) NULL,
	[CusWorkOrderNo] [nvarchar](50) NULL,
	[OrderBatchNum] [int] NULL,
	[TargetBatchNum] [int] NULL,
	[FinishBatchNum] [int] NOT NULL DEFAULT ((0)),
	[OrderWeight] [decimal](18, 4) NULL,
	[FinishWeight] [decimal](18, 4) NULL,
	[RejectsWeight] [decimal](18, 4) NULL,
	[MachineID] [int] NULL,
	[MachineCode] [int] NULL,
	[OrderState] [int] NOT NULL DEFAULT ((1)),
	[IsJump] [bit] NOT NULL DEFAULT ((0)),
	[SortID] [int] NULL,
	[StartTime] [datetime] NULL,
	[FinishTime] [datetime] NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate()),
	[UpdateTime] [datetime] NULL
)
GO
CREATE TABLE [dbo].[t_MFG_WorkOrderFormula](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[WorkOrderNo] [nvarchar](50) NULL,
	[ChannelNo] [nvarchar](20) NULL,
	[ChannelType] [nvarchar](20) NULL,
	[Section] [nvarchar](20) NULL,
	[FormulaType] [nvarchar](20) NULL,
	[MaterialNo] [nvarchar](50) NULL,
	[MaterialWeight] [decimal](18, 4) NULL,
	[Speed1] [decimal](18, 4) NULL,
	[Speed2] [decimal](18, 4) NULL,
	[Speed3] [decimal](18, 4) NULL,
	[Tolerance] [decimal](18, 4) NULL,
	[DropDiff] [decimal](18, 4) NULL,
	[Inching] [decimal](18, 4) NULL
)
GO
CREATE TABLE [dbo].[t_MFG_WorkOrderCompletionBarcode](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[WorkOrderNo] [nvarchar](50) NULL,
	[Batch] [int] NULL,
	[FormulaType] [nvarchar](20) NULL,
	[BatchWeight] [float] NULL,
	[Barcode] [nvarchar](100) NULL,
	[op1] [nvarchar](50) NULL,
	[IsPrint] [bit] NULL DEFAULT ((0)),
	[ShiftGuid] [nvarchar](32) NULL,
	[ReweighingWeight] [decimal](18, 4) NULL,
	[IsWeighingError] [bit] NULL DEFAULT ((0)),
	[IsCheckingError] [bit] NULL DEFAULT ((0)),
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_MFG_WeighingRecord](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[WorkOrderNo] [nvarchar](50) NULL,
	[FormulaType] [nvarchar](20) NULL,
	[Batch] [int] NULL,
	[ChannelNo] [nvarchar](20) NULL,
	[MaterialNo] [nvarchar](50) NULL,
	[WeighingValue] [decimal](18, 4) NULL,
	[IsError] [int] NULL DEFAULT ((0)),
	[op1] [nvarchar](50) NULL,
	[WeighTime] [datetime] NULL DEFAULT (getdate()),
	[IsValid] [bit] NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [dbo].[t_MFG_WeighingRecordBarcode](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[WorkOrderNo] [nvarchar](50) NULL,
	[Batch] [int] NULL,
	[ChannelNo] [nvarchar](20) NULL,
	[WeighingValue] [decimal](18, 4) NULL,
	[IsValid] [bit] NOT NULL DEFAULT ((1)),
	[Barcode] [nvarchar](100) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_MFG_EmptyBucketCheckScale](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[ScaleNo] [int] NULL,
	[Tolerance] [decimal](18, 4) NULL,
	[StandardValue] [decimal](18, 4) NULL,
	[RealValue] [decimal](18, 4) NULL,
	[StartTime] [datetime] NULL,
	[EndTime] [datetime] NULL
)
GO
CREATE TABLE [dbo].[t_MFG_AutoCheckScaleRecord](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[ScaleNo] [int] NULL,
	[Tolerance] [decimal](18, 4) NULL,
	[StandardValue] [decimal](18, 4) NULL,
	[RealValue] [decimal](18, 4) NULL,
	[StartTime] [datetime] NULL,
	[EndTime] [datetime] NULL
)
GO
CREATE TABLE [dbo].[t_MFG_RealtimeWeighingRecord](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[WorkOrderNo] [nvarchar](50) NULL,
	[Batch] [int] NULL,
	[ChannelNo] [nvarchar](20) NULL,
	[WeighingValue] [decimal](18, 4) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_MFG_InchFlowHistory]([id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY, [TankNo] [int] NULL, [Flow] [decimal](18, 4) NULL, [CreateTime] [datetime] NULL DEFAULT (getdate()))
GO
CREATE TABLE [dbo].[t_MFG_MaterialFlowRealTimeValue]([id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY, [TankNo] [int] NULL, [RealTimeValue] [decimal](18, 4) NULL, [CreateTime] [datetime] NULL DEFAULT (getdate()))
GO
CREATE TABLE [dbo].[t_MFG_SpeedAutoFlowHistory]([id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY, [TankNo] [int] NULL, [Speed] [int] NULL, [Flow] [decimal](18, 4) NULL, [CreateTime] [datetime] NULL DEFAULT (getdate()))
GO
CREATE TABLE [dbo].[t_MFG_WorkOrderAutoFlow]([id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY, [WorkOrderNo] [nvarchar](50) NULL, [TankNo] [int] NULL, [Flow] [decimal](18, 4) NULL, [CreateTime] [datetime] NULL DEFAULT (getdate()))
GO
CREATE TABLE [dbo].[t_MFG_WorkOrderPercent]([id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY, [WorkOrderNo] [nvarchar](50) NULL, [Percent] [decimal](18, 4) NULL, [CreateTime] [datetime] NULL DEFAULT (getdate()))
GO

-- ===================== formulas =====================
CREATE TABLE [dbo].[t_MFG_Formula](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[GUID] [nvarchar](32) NULL,
	[ProductNo] [nvarchar](50) NULL,
	[FormulaCode] [nvarchar](50) NULL,
	[FormulaName] [nvarchar](100) NULL,
	[FormulaVersion] [nvarchar](20) NULL DEFAULT (''),
	[MaterialTotalWeight] [decimal](18, 4) NULL DEFAULT ((0)),
	[MachineCode] [int] NULL,
	[FormulaGroupNo] [nvarchar](50) NULL,
	[ReviewState] [bit] NOT NULL DEFAULT ((0)),
	[ReviewTime] [datetime] NULL,
	[ValidFlag] [bit] NOT NULL DEFAULT ((1)),
	[CreateTime] [datetime] NULL DEFAULT (getdate()),
	[UpdateTime] [datetime] NULL
)
GO
CREATE TABLE [dbo].[t_MFG_FormulaEntry](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[MFormulaGUID] [nvarchar](32) NULL,
	[FormulaType] [nvarchar](20) NULL,
	[MaterialNo] [nvarchar](50) NULL,
	[MaterialWeight] [decimal](18, 4) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate()),
	[UpdateTime] [datetime] NULL,
	[ValidFlag] [bit] NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [dbo].[t_MFG_FormulaParameter](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[FormulaCode] [nvarchar](50) NULL,
	[FormulaVersion] [nvarchar](20) NULL DEFAULT (''),
	[MachineID] [int] NULL,
	[MachineCode] [int] NULL,
	[MaterialNo] [nvarchar](50) NULL,
	[Speed1] [decimal](18, 4) NULL,
	[Speed2] [decimal](18, 4) NULL,
	[Speed3] [decimal](18, 4) NULL,
	[Tolerance] [decimal](18, 4) NULL,
	[DropDiff] [decimal](18, 4) NULL,
	[Inching] [decimal](18, 4) NULL,
	[UpdateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_SYS_FormulaGroup](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[GroupNo] [nvarchar](50) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate()),
	[UpdateTime] [datetime] NULL
)
GO

-- ===================== materials, stock, machine layout =====================
CREATE TABLE [dbo].[t_BAS_Parts](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[PartNo] [nvarchar](50) NULL,
	[PartName] [nvarchar](100) NULL,
	[PartClass] [nvarchar](10) NULL,
	[Units] [nvarchar](20) NULL,
	[UnitBagWeight] [decimal](18, 4) NULL,
	[UnitBarcodeWeight] [decimal](18, 4) NULL,
	[BarcodeFormat] [nvarchar](100) NULL,
	[UsefulLife] [int] NULL,
	[Notes] [nvarchar](200) NULL,
	[ValidFlag] [bit] NOT NULL DEFAULT ((1)),
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_BAS_Machines](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[MachineCode] [int] NULL,
	[MachineName] [nvarchar](100) NULL
)
GO
CREATE TABLE [dbo].[t_BAS_Buckets](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[MachineCode] [int] NULL,
	[BucketGroup] [nvarchar](20) NULL,
	[BucketNo] [nvarchar](20) NULL,
	[PartNo] [nvarchar](50) NULL,
	[EditTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_BAS_MachineChannels](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[MachineCode] [int] NULL,
	[ChannelNo] [nvarchar](20) NULL,
	[ChannelType] [nvarchar](20) NULL,
	[BucketID] [int] NULL
)
GO
CREATE TABLE [dbo].[t_BAS_MachineParameter](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[MachineCode] [int] NULL,
	[ChannelNo] [nvarchar](20) NULL,
	[Speed2] [decimal](18, 4) NULL,
	[Speed3] [decimal](18, 4) NULL,
	[Tolerance] [decimal](18, 4) NULL,
	[DropDiff] [decimal](18, 4) NULL,
	[Inching] [decimal](18, 4) NULL
)
GO
CREATE TABLE [dbo].[t_BAS_MachineVATParameters](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[MachineID] [int] NULL,
	[ChannelNo] [nvarchar](20) NULL,
	[BigMotorRPM] [decimal](18, 4) NULL,
	[BigMotorHighFreouency] [decimal](18, 4) NULL,
	[BigMotorLowFreouency] [decimal](18, 4) NULL,
	[BigMotorReductionRatio] [decimal](18, 4) NULL,
	[SmallMotorRPM] [decimal](18, 4) NULL,
	[SmallMotorFreouency] [decimal](18, 4) NULL,
	[SmallMotorReductionRatio] [decimal](18, 4) NULL,
	[FirstSpeed] [decimal](18, 4) NULL,
	[SecondTime] [decimal](18, 4) NULL,
	[SecondSpeed] [decimal](18, 4) NULL,
	[ThirdTime] [decimal](18, 4) NULL,
	[ThirdSpeed] [decimal](18, 4) NULL,
	[InchingTime] [decimal](18, 4) NULL,
	[InchingSpeed] [decimal](18, 4) NULL,
	[FirstInertia] [decimal](18, 4) NULL,
	[SecondInertia] [decimal](18, 4) NULL,
	[ThirdInertia] [decimal](18, 4) NULL,
	[InchingInertia] [decimal](18, 4) NULL,
	[BigMotorAngle] [decimal](18, 4) NULL,
	[IntelligentFlag] [int] NULL,
	[FirstAngle] [decimal](18, 4) NULL,
	[SecondAngle] [decimal](18, 4) NULL,
	[ThirdAngle] [decimal](18, 4) NULL
)
GO
CREATE TABLE [dbo].[t_BAS_IOConfig1](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[MachineID] [int] NULL,
	[IOGroup] [nvarchar](50) NULL,
	[IOName] [nvarchar](100) NULL,
	[zh-CN] [nvarchar](200) NULL,
	[zh-TW] [nvarchar](200) NULL,
	[en-US] [nvarchar](200) NULL,
	[IOAddress] [nvarchar](50) NULL,
	[IOLength] [int] NULL,
	[IOValue] [nvarchar](50) NULL,
	[LanguageWordCode] [nvarchar](100) NULL
)
GO
CREATE TABLE [dbo].[t_BAS_IOConfig2](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[MachineID] [int] NULL,
	[IOGroup] [nvarchar](50) NULL,
	[IOName] [nvarchar](100) NULL,
	[IOAddress] [nvarchar](50) NULL,
	[IOLength] [int] NULL
)
GO
CREATE TABLE [dbo].[t_BAS_BucketStock](
	[id] [bigint] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[AreaNo] [int] NULL,
	[MaterialNo] [nvarchar](50) NULL,
	[BucketNo] [nvarchar](20) NULL,
	[Qty] [decimal](18, 4) NULL,
	[SignedQty] [decimal](18, 4) NULL,
	[Barcode] [nvarchar](100) NULL,
	[Validflag] [bit] NOT NULL DEFAULT ((1)),
	[op1] [nvarchar](50) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_BAS_MaterialBarcode](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[Barcode] [nvarchar](100) NULL,
	[MaterialNo] [nvarchar](50) NULL,
	[MaterialName] [nvarchar](100) NULL,
	[MaterialType] [nvarchar](50) NULL,
	[ProducedBatch] [nvarchar](50) NULL,
	[BarcodeNum] [int] NULL,
	[ProducedTime] [nvarchar](50) NULL,
	[UnitBarcodeWeight] [decimal](18, 4) NULL,
	[BeUsed] [bit] NOT NULL DEFAULT ((0)),
	[LotNo] [nvarchar](50) NULL,
	[WorkOrderNo] [nvarchar](50) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate()),
	[ExpirationDate] [datetime] NULL DEFAULT ('2099-12-31')
)
GO
CREATE TABLE [dbo].[t_BAS_BucketStockAdjustment](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[AreaNo] [int] NULL,
	[MaterialNo] [nvarchar](50) NULL,
	[BucketNo] [nvarchar](20) NULL,
	[Qty] [decimal](18, 4) NULL,
	[AdjustFlag] [int] NULL,
	[AdjustTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_BAS_BucketStockWorkOrder](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[WorkOrderNo] [nvarchar](50) NULL,
	[Flag] [int] NULL,
	[MaterialNo] [nvarchar](50) NULL,
	[Qty] [decimal](18, 4) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO

-- ===================== shifts, groups =====================
CREATE TABLE [dbo].[t_BAS_Shifts](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[Guid] [nvarchar](32) NULL,
	[ShiftNo] [nvarchar](50) NULL,
	[IsDefault] [bit] NOT NULL DEFAULT ((0)),
	[Notes] [nvarchar](200) NULL,
	[IsEffect] [bit] NOT NULL DEFAULT ((0)),
	[CreateTime] [datetime] NULL DEFAULT (getdate()),
	[UpdateTime] [datetime] NULL
)
GO
CREATE TABLE [dbo].[t_BAS_ShiftsHistory](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[Guid] [nvarchar](32) NULL,
	[ShiftNo] [nvarchar](50) NULL,
	[IsDefault] [bit] NULL,
	[Notes] [nvarchar](200) NULL,
	[IsEffect] [bit] NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_BAS_ShiftsEntry](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[ShiftGuid] [nvarchar](32) NULL,
	[ShiftName] [nvarchar](50) NULL,
	[StartTime] [nvarchar](10) NULL,
	[EndTime] [nvarchar](10) NULL,
	[StartTimeMinutes] [int] NULL,
	[EndTimeMinutes] [int] NULL,
	[IsMorrow] [bit] NOT NULL DEFAULT ((0)),
	[GroupNo] [nvarchar](50) NULL
)
GO
CREATE TABLE [dbo].[t_BAS_ShiftsEntryHistory](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[ShiftGuid] [nvarchar](32) NULL,
	[ShiftName] [nvarchar](50) NULL,
	[StartTime] [nvarchar](10) NULL,
	[EndTime] [nvarchar](10) NULL,
	[StartTimeMinutes] [int] NULL,
	[EndTimeMinutes] [int] NULL,
	[IsMorrow] [bit] NOT NULL DEFAULT ((0)),
	[GroupNo] [nvarchar](50) NULL
)
GO
CREATE TABLE [dbo].[t_BAS_Groups](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[GroupNo] [nvarchar](50) NULL,
	[Notes] [nvarchar](200) NULL
)
GO

-- ===================== system =====================
CREATE TABLE [dbo].[t_SYS_OperationLog](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[OperatingForm] [nvarchar](100) NULL,
	[OperatingType] [nvarchar](100) NULL,
	[Operator] [nvarchar](50) NULL,
	[OperatingObject] [nvarchar](200) NULL,
	[Field] [nvarchar](100) NULL,
	[OldValve] [nvarchar](max) NULL,
	[NewValue] [nvarchar](max) NULL,
	[OperatingTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_SYS_AlarmLog](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[AlarmGroup] [nvarchar](50) NULL,
	[AlarmTime] [datetime] NULL DEFAULT (getdate()),
	[AlarmCode] [nvarchar](50) NULL,
	[AlarmMsg] [nvarchar](500) NULL,
	[Notes] [nvarchar](200) NULL,
	[WorkOrderNo] [nvarchar](50) NULL,
	[Batch] [int] NULL
)
GO
CREATE TABLE [dbo].[t_SYS_WordBank](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[WordGroup] [nvarchar](50) NULL,
	[WordCode] [nvarchar](50) NULL,
	[WordName] [nvarchar](100) NULL,
	[zh-CN] [nvarchar](500) NULL,
	[zh-TW] [nvarchar](500) NULL,
	[en-US] [nvarchar](500) NULL,
	[SortID] [int] NULL,
	[LanguageWordCode] [nvarchar](100) NULL
)
GO
CREATE TABLE [dbo].[t_SYS_AppConfig](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[GroupCode] [nvarchar](50) NULL,
	[ConfigItem] [nvarchar](100) NULL,
	[ConfigValue] [nvarchar](200) NULL,
	[ConfigTitle] [nvarchar](200) NULL,
	[SerialNumber] [int] NULL,
	[LanguageWordCode] [nvarchar](100) NULL
)
GO
CREATE TABLE [dbo].[t_SYS_InterfaceLog](
	[ID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Corp] [nvarchar](50) NULL,
	[MachineID] [int] NULL,
	[IFType] [nvarchar](50) NULL,
	[IFCode] [nvarchar](100) NULL,
	[IFParams] [nvarchar](max) NULL,
	[IFState] [int] NULL,
	[Notes] [nvarchar](max) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[t_SYS_UploadTasks](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[TaskCode] [nvarchar](100) NULL,
	[Parameter1] [nvarchar](100) NULL,
	[Parameter2] [nvarchar](100) NULL,
	[Parameter3] [nvarchar](100) NULL,
	[TaskState] [int] NOT NULL DEFAULT ((0)),
	[CreateTime] [datetime] NULL DEFAULT (getdate()),
	[ExecuteTime] [datetime] NULL
)
GO
CREATE TABLE [dbo].[t_sys_user](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[UserName] [nvarchar](50) NULL,
	[UserPassword] [nvarchar](100) NULL,
	[RealName] [nvarchar](50) NULL,
	[ValidFlag] [bit] NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [dbo].[t_SYS_UserGroupMapping](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[UserName] [nvarchar](50) NULL,
	[UserGroupNo] [nvarchar](50) NULL
)
GO
CREATE TABLE [dbo].[t_SYS_ProcErrorLog](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[ProcName] [nvarchar](100) NULL,
	[ErrorMsg] [nvarchar](max) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO

-- ===================== auto-scale flow (004 BaseTank, 011 monitor) =====================
CREATE TABLE [dbo].[BucketFrequency](
	[TankNo] [int] NOT NULL PRIMARY KEY,
	[LowFrequency] [int] NULL,
	[HighFrequency] [int] NULL,
	[Interval] [int] NULL,
	[Length] [int] NULL
)
GO
CREATE TABLE [dbo].[FrequencySlope](
	[ID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Frequency] [int] NULL,
	[TankNo] [int] NULL,
	[Slope] [float] NULL,
	[IsRun] [bit] NULL,
	[SlopePercent] [float] NULL,
	[Time] [int] NULL,
	[Speed] [int] NULL
)
GO
CREATE TABLE [dbo].[FrequencySlopeHistory](
	[ID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Frequency] [int] NULL,
	[WorkOrderNo] [nvarchar](50) NULL,
	[Batch] [int] NULL,
	[TankNo] [int] NULL,
	[Slope] [float] NULL,
	[IsRun] [bit] NULL,
	[SlopePercent] [float] NULL,
	[Time] [int] NULL,
	[Speed] [int] NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[InchRecord](
	[ID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[HGroup] [nvarchar](50) NULL,
	[RNum] [int] NULL,
	[InchOn] [int] NULL,
	[Weight] [decimal](18, 4) NULL,
	[CreateTime] [datetime] NULL DEFAULT (getdate())
)
GO

-- ===================== view =====================
-- v_MachineInfo: each bucket of a machine with its material and the channel's machine parameters
CREATE VIEW [dbo].[v_MachineInfo]
AS
SELECT b.id, b.MachineID, b.MachineCode, b.BucketGroup, b.BucketNo, b.PartNo, p.PartName,
       mp.Speed2, mp.Speed3, mp.Tolerance, mp.DropDiff, mp.Inching
FROM t_BAS_Buckets b
LEFT JOIN t_BAS_Parts p ON p.PartNo = b.PartNo
LEFT JOIN t_BAS_MachineParameter mp ON mp.MachineID = b.MachineID AND mp.ChannelNo = b.BucketNo
GO
-- stubs/MenuAuthority (sign-in stand-in): the menu codes each user group is granted
CREATE TABLE [dbo].[t_SYS_UserGroupMenu](
	[id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[UserGroupNo] [nvarchar](50) NULL,
	[MenuCode] [nvarchar](20) NULL
)
GO
