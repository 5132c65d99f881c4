-- Database AWS_V5: the rows the program needs to start: word bank groups its combos read, the app settings
-- (date formats), one machine (MachineID 1, MachineCode 1) with two channels / buckets and their machine
-- parameters, the default shift, two groups, one user. Matches 010_FactorySettings/XML/*.xml.
USE [AWS_V5]
GO
INSERT INTO t_SYS_WordBank(WordGroup, WordCode, WordName, [zh-CN], [zh-TW], [en-US], SortID, LanguageWordCode) VALUES
 ('DateRange', '1', N'1天', N'1天', N'1天', '1 day', 1, 'W1564'),
 ('DateRange', '7', N'7天', N'7天', N'7天', '7 days', 2, 'W1565'),
 ('DateRange', '30', N'30天', N'30天', N'30天', '30 days', 3, 'W1566'),
 ('Units', 'kg', 'kg', 'kg', 'kg', 'kg', 1, 'kg'),
 ('Units', 'g', 'g', 'g', 'g', 'g', 2, 'g'),
 ('IFType', 'WorkOrderState', N'工单状态', N'工单状态', N'工單狀態', 'Work order state', 1, 'W1451'),
 ('AlarmGroup', 'E1', N'称量报警', N'称量报警', N'稱量報警', 'Weighing alarm', 1, 'W1567'),
 ('AlarmGroup', 'E2', N'设备报警', N'设备报警', N'設備報警', 'Device alarm', 2, 'W1568'),
 ('AlarmGroup', 'E3', N'扫码报警', N'扫码报警', N'掃碼報警', 'Barcode alarm', 3, 'W1569'),
 ('OperatingType', 'W1189', N'新增', N'新增', N'新增', 'Add', 1, 'W1189'),
 ('OperatingType', 'W1190', N'删除', N'删除', N'刪除', 'Delete', 2, 'W1190'),
 ('OperatingType', 'W0109', N'修改', N'修改', N'修改', 'Modify', 3, 'W0109'),
 ('OperatingType', 'W0816', N'修改', N'修改', N'修改', 'Modify', 4, 'W0816'),
 ('OperatingType', 'A0042', N'结案', N'结案', N'結案', 'Close', 5, 'A0042'),
 ('OperatingForm', 'W0002', N'原料与料桶', '1,2,4', '1,2,4', '1,2,4', 1, 'W0002'),
 ('OperatingForm', 'W0011', N'料桶原料配置', '1,2,4', '1,2,4', '1,2,4', 2, 'W0011'),
 ('OperatingForm', 'W1193', N'配方', '1,2,4', '1,2,4', '1,2,4', 3, 'W1193'),
 ('OperatingForm', 'W1194', N'配方明细', '1,2,4', '1,2,4', '1,2,4', 4, 'W1194'),
 ('OperatingForm', 'W0796', N'配方分组', '1,2', '1,2', '1,2', 5, 'W0796'),
 ('OperatingForm', 'W0098', N'工单', '2,3,5', '2,3,5', '2,3,5', 6, 'W0098'),
 ('OperatingForm', 'W0914', N'班次', '1', '1', '1', 7, 'W0914')
GO
INSERT INTO t_SYS_AppConfig(GroupCode, ConfigItem, ConfigValue, ConfigTitle, SerialNumber, LanguageWordCode) VALUES
 ('DateFormat', 'DBDateTimeFormat', 'yyyy-MM-dd HH:mm:ss', N'数据库日期时间格式', 1, ''),
 ('DateFormat', 'DBDateFormat', 'yyyy-MM-dd', N'数据库日期格式', 2, ''),
 ('DateFormat', 'ShowLongDateTimeFormat', 'yyyy-MM-dd HH:mm:ss', N'显示的长日期格式', 3, ''),
 ('DateFormat', 'ShowDateFormat', 'yyyy-MM-dd', N'显示的日期格式', 4, ''),
 ('DateFormat', 'ShowTimeFormat', 'HH:mm:ss', N'显示的时间格式', 5, '')
GO
INSERT INTO t_BAS_Machines(MachineID, MachineCode, MachineName) VALUES (1, 1, N'1号配料机')
GO
INSERT INTO t_BAS_Buckets(MachineID, MachineCode, BucketGroup, BucketNo, PartNo) VALUES
 (1, 1, 'A', 'NO.01', ''), (1, 1, 'A', 'NO.02', '')
GO
INSERT INTO t_BAS_MachineChannels(MachineID, MachineCode, ChannelNo, ChannelType, BucketID) VALUES
 (1, 1, 'NO.01', 'A', 1), (1, 1, 'NO.02', 'A', 2)
GO
INSERT INTO t_BAS_MachineParameter(MachineID, MachineCode, ChannelNo, Speed2, Speed3, Tolerance, DropDiff, Inching) VALUES
 (1, 1, 'NO.01', 0.05, 0.02, 0.002, 0.001, 0.005), (1, 1, 'NO.02', 0.05, 0.02, 0.002, 0.001, 0.005)
GO
INSERT INTO BucketFrequency(TankNo, LowFrequency, HighFrequency, Interval, Length) VALUES
 (1, 10, 50, 100, 10), (2, 10, 50, 100, 10)
GO
INSERT INTO t_BAS_Shifts([Guid], ShiftNo, IsDefault, IsEffect) VALUES ('0f6c1e2a9b3d4c5e8a7b6c5d4e3f2a1b', 'S1', 1, 1)
GO
INSERT INTO t_BAS_ShiftsEntry(ShiftGuid, ShiftName, StartTime, EndTime, StartTimeMinutes, EndTimeMinutes, IsMorrow, GroupNo) VALUES
 ('0f6c1e2a9b3d4c5e8a7b6c5d4e3f2a1b', N'白班', '08:00', '20:00', 480, 1200, 0, 'A'),
 ('0f6c1e2a9b3d4c5e8a7b6c5d4e3f2a1b', N'夜班', '20:00', '08:00', 1200, 1920, 1, 'B')
GO
INSERT INTO t_BAS_Groups(GroupNo) VALUES ('A'), ('B')
GO
INSERT INTO t_sys_user(UserName, UserPassword, RealName) VALUES ('admin', 'admin', N'管理员')
GO
INSERT INTO t_SYS_UserGroupMapping(UserName, UserGroupNo) VALUES ('admin', 'Admin')
GO
-- 006 M003 / 008 M004: raw materials (PartClass 5): two in buckets NO.01 / NO.02, one weighed by hand; one recipe group
INSERT INTO t_BAS_Parts(PartNo, PartName, PartClass, Units, UnitBagWeight, UnitBarcodeWeight, UsefulLife) VALUES
 ('M001', N'树脂', '5', 'kg', 25, 25, 180), ('M002', N'颜料', '5', 'kg', 20, 20, 180), ('M003', N'助剂', '5', 'kg', 5, 5, 90)
GO
UPDATE t_BAS_Buckets SET PartNo = 'M001' WHERE BucketNo = 'NO.01'
GO
UPDATE t_BAS_Buckets SET PartNo = 'M002' WHERE BucketNo = 'NO.02'
GO
INSERT INTO t_SYS_FormulaGroup(GroupNo) VALUES ('G1')
GO
-- stubs/MenuAuthority: group Admin is granted every screen's menu code
INSERT INTO t_SYS_UserGroupMenu(UserGroupNo, MenuCode) VALUES
 ('Admin', 'M003'), ('Admin', 'M004'), ('Admin', 'M010'), ('Admin', 'M011'), ('Admin', 'M013'), ('Admin', 'M014'), ('Admin', 'M015'), ('Admin', 'M016'), ('Admin', 'M017'), ('Admin', 'M018'), ('Admin', 'M019'), ('Admin', 'M020'), ('Admin', 'M029'), ('Admin', 'M030'), ('Admin', 'M040'), ('Admin', 'M043'), ('Admin', 'M044'), ('Admin', 'M047'), ('Admin', 'M054'), ('Admin', 'M055'), ('Admin', 'M056'), ('Admin', 'M058'), ('Admin', 'M059'), ('Admin', 'M060'), ('Admin', 'M070'), ('Admin', 'M071'), ('Admin', 'M072'), ('Admin', 'M073'), ('Admin', 'M075')
GO
