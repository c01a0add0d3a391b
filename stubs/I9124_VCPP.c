/*
 * Stand-in for I9124_VCPP.dll, the driver of the I-9124 DeviceNet master card. It is not the
 * driver: no card, no CAN bus and no slave is behind it. It keeps the cards, their configuration
 * and a simulated DeviceNet network in memory, as the text file named by the environment
 * variable I9124_BUS describes them (format in README.md, sample in bus.txt), and answers every
 * call that I9124Api declares with the result codes of I9124ErrorCode.
 * Build: gcc -shared -fPIC -o stubs/libI9124_VCPP.so stubs/I9124_VCPP.c
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef uint8_t u8;
typedef uint16_t u16;
typedef uint32_t u32;

enum {
    SlotNumberError = 10003, SlotNotInit = 10041, Booting = 1003, MACIDError = 1050,
    BaudRateError = 1051, ConnectionTypeError = 1052, DuplicMasterMACID = 1053, NowScanning = 1055,
    DeviceExist = 1057, DeviceNotExist = 1058, ExplicitNotAllocate = 1100, CommunicationPause = 1109,
    SlaveNoResp = 1150, SlaveRespError = 1152, OutputDataLenError = 1153, InputDataLenError = 1154,
    OutofRange = 1200
};

#define MAXCARDS 16
#define MAXLINES 512
#define MAXDATA 512

typedef struct { u8 slot, mac, type; u16 in, out; } Slave;                        /* a device line */
typedef struct { u8 slot, mac, attr; u16 cls, inst, len; u8 data[MAXDATA]; } Attr; /* an attr line */
typedef struct { u8 on; u16 in, out, epr; u8 data[MAXDATA]; } Conn; /* data: the outputs */
typedef struct { u32 code; u16 len; u8 data[MAXDATA]; } Resp;
typedef struct { u8 added, running; u16 epr; Conn con[6]; Resp get, set, msg; } Dev;
typedef struct {
    u8 slot, mac, baud, active;
    u16 fw;
    double booting, scanning;
    int nfound;
    Slave found[MAXLINES];
    Dev dev[64];
} Card;

static Card cards[MAXCARDS];
static Slave slaves[MAXLINES];
static Attr attrs[MAXLINES];
static int ncards, nslaves, nattrs;

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

/* Power-on: forgets all state and reads the bus file afresh. */
static void load_bus(void)
{
    char line[4096], *tok[MAXDATA + 6];
    const char *path = getenv("I9124_BUS");
    FILE *f = path ? fopen(path, "r") : NULL;
    memset(cards, 0, sizeof cards);
    ncards = nslaves = nattrs = 0;
    if (!f) return;
    while (fgets(line, sizeof line, f)) {
        int n = 0;
        if (strchr(line, '#')) *strchr(line, '#') = 0;
        for (char *t = strtok(line, " \t\r\n"); t && n < MAXDATA + 6; t = strtok(NULL, " \t\r\n")) tok[n++] = t;
        if (n == 4 && !strcmp(tok[0], "slot") && ncards < MAXCARDS) {
            Card *c = &cards[ncards++];
            c->slot = atoi(tok[1]);
            c->fw = strtoul(tok[2], NULL, 16);
            c->mac = atoi(tok[3]);
        } else if (n == 6 && !strcmp(tok[0], "device") && nslaves < MAXLINES) {
            Slave s = { atoi(tok[1]), atoi(tok[2]), atoi(tok[3]), atoi(tok[4]), atoi(tok[5]) };
            slaves[nslaves++] = s;
        } else if (n >= 6 && !strcmp(tok[0], "attr") && nattrs < MAXLINES) {
            Attr *a = &attrs[nattrs++];
            a->slot = atoi(tok[1]);
            a->mac = atoi(tok[2]);
            a->cls = atoi(tok[3]);
            a->inst = atoi(tok[4]);
            a->attr = atoi(tok[5]);
            a->len = n - 6;
            for (int i = 0; i < a->len; i++) a->data[i] = strtoul(tok[6 + i], NULL, 16);
        }
    }
    fclose(f);
}

static u32 find_card(u8 slot, Card **c)
{
    for (int i = 0; i < ncards; i++)
        if (cards[i].slot == slot) {
            *c = &cards[i];
            return cards[i].active ? 0 : SlotNotInit;
        }
    return SlotNumberError;
}

static u32 find_dev(Card *c, u8 mac, Dev **d)
{
    if (mac > 63 || !c->dev[mac].added) return DeviceNotExist;
    *d = &c->dev[mac];
    return 0;
}

static int has_slave(Card *c, u8 mac)
{
    for (int i = 0; i < nslaves; i++)
        if (slaves[i].slot == c->slot && slaves[i].mac == mac) return 1;
    return 0;
}

static Attr *find_attr(Card *c, u8 mac, u16 cls, u16 inst, u8 attr)
{
    for (int i = 0; i < nattrs; i++) {
        Attr *a = &attrs[i];
        if (a->slot == c->slot && a->mac == mac && a->cls == cls && a->inst == inst && a->attr == attr) return a;
    }
    return NULL;
}

/* The codes of a connection type: Explicit, Poll, Bit-Strobe, COS, Cyclic; Multi-Poll is a Poll. */
static u32 not_allocate(u8 type) { return ExplicitNotAllocate + (type == 5 ? 1 : type); }
static u32 already_exist(u8 type) { return ExplicitNotAllocate + 4 + (type == 5 ? 1 : type); }

/* Each declares c (the active card of slot) and, with DEV, d (its added device mac), or returns the code. */
#define CARD(slot) Card *c; u32 r; if ((r = find_card(slot, &c))) return r
#define DEV(slot, mac) CARD(slot); Dev *d; if ((r = find_dev(c, mac, &d))) return r
#define SLAVE(mac) if (!has_slave(c, mac)) return SlaveNoResp

u32 I9124_TotalI9124Module(u8 *TotalModules, u8 *SlotNoList)
{
    load_bus();
    *TotalModules = ncards;
    for (int i = 0; i < ncards; i++) SlotNoList[i] = cards[i].slot;
    return 0;
}

u32 I9124_ActiveModule(u8 SlotNo)
{
    Card *c;
    if (find_card(SlotNo, &c) == SlotNumberError) return SlotNumberError;
    c->active = 1;
    return 0;
}

u32 I9124_CloseModule(u8 SlotNo) { CARD(SlotNo); c->active = 0; return 0; }
u32 I9124_GetDLLVersion(void) { return 0x0201; }
u32 I9124_GetFirmwareVersion(u8 SlotNo) { CARD(SlotNo); return c->fw; }
u32 I9124_GetMasterMACID(u8 SlotNo) { CARD(SlotNo); return c->mac; }
u32 I9124_GetBaudRate(u8 SlotNo) { CARD(SlotNo); return c->baud; }
u32 I9124_GetMasterStatus(u8 SlotNo) { CARD(SlotNo); return now() < c->booting ? Booting : 0; }

u32 I9124_SetMasterMACID(u8 SlotNo, u8 MasterMACID)
{
    CARD(SlotNo);
    if (MasterMACID > 63) return MACIDError;
    c->mac = MasterMACID;
    return 0;
}

u32 I9124_SetBaudRate(u8 SlotNo, u8 BaudRate)
{
    CARD(SlotNo);
    if (BaudRate > 2) return BaudRateError;
    c->baud = BaudRate;
    return 0;
}

u32 I9124_StartAllDevice(u8 SlotNo)
{
    CARD(SlotNo);
    for (int m = 0; m < 64; m++) c->dev[m].running = c->dev[m].added;
    return 0;
}

u32 I9124_StopAllDevice(u8 SlotNo)
{
    CARD(SlotNo);
    for (int m = 0; m < 64; m++) c->dev[m].running = 0;
    return 0;
}

u32 I9124_ResetFirmware(u8 SlotNo)
{
    CARD(SlotNo);
    I9124_StopAllDevice(SlotNo);
    c->booting = now() + 0.5;
    return 0;
}

u32 I9124_GetSlaveStatus(u8 SlotNo, u8 DesMACID)
{
    DEV(SlotNo, DesMACID);
    SLAVE(DesMACID);
    return d->running ? 0 : CommunicationPause;
}

u32 I9124_StartDevice(u8 SlotNo, u8 DesMACID) { DEV(SlotNo, DesMACID); d->running = 1; return 0; }
u32 I9124_StopDevice(u8 SlotNo, u8 DesMACID) { DEV(SlotNo, DesMACID); d->running = 0; return 0; }

u32 I9124_AddDevice(u8 SlotNo, u8 DesMACID, u16 Explicit_EPR)
{
    CARD(SlotNo);
    if (DesMACID > 63) return MACIDError;
    if (DesMACID == c->mac) return DuplicMasterMACID;
    if (c->dev[DesMACID].added) return DeviceExist;
    memset(&c->dev[DesMACID], 0, sizeof(Dev));
    c->dev[DesMACID].added = 1;
    c->dev[DesMACID].epr = Explicit_EPR;
    return 0;
}

u32 I9124_RemoveDevice(u8 SlotNo, u8 DesMACID) { DEV(SlotNo, DesMACID); memset(d, 0, sizeof(Dev)); return 0; }

static u32 add_con(Dev *d, u8 type, u16 in, u16 out, u16 epr)
{
    if (type < 1 || type > 5) return ConnectionTypeError;
    if (d->con[type].on) return already_exist(type);
    if (in > MAXDATA) return InputDataLenError;
    if (out > MAXDATA) return OutputDataLenError;
    d->con[type] = (Conn){ 1, in, out, epr };
    return 0;
}

u32 I9124_AddIOConnection(u8 SlotNo, u8 DesMACID, u8 ConType, u16 DeviceInputLen, u16 DeviceOutputLen, u16 EPR)
{
    DEV(SlotNo, DesMACID);
    return add_con(d, ConType, DeviceInputLen, DeviceOutputLen, EPR);
}

static u32 find_con(Card *c, u8 mac, u8 type, Conn **k)
{
    Dev *d;
    u32 r;
    if (type > 5) return ConnectionTypeError;
    if ((r = find_dev(c, mac, &d))) return r;
    if (!type || !d->con[type].on) return not_allocate(type);
    *k = &d->con[type];
    return 0;
}

u32 I9124_RemoveIOConnection(u8 SlotNo, u8 DesMACID, u8 ConType)
{
    CARD(SlotNo);
    Conn *k;
    if ((r = find_con(c, DesMACID, ConType, &k))) return r;
    memset(k, 0, sizeof(Conn));
    return 0;
}

u32 I9124_ClearAllConfig(u8 SlotNo) { CARD(SlotNo); memset(c->dev, 0, sizeof c->dev); return 0; }

/* A request's answer, kept until the Is...OK and Get...Value calls read it. */
static void answer_get(Resp *p, Attr *a)
{
    p->code = a ? 0 : SlaveRespError;
    p->len = a ? a->len : 0;
    if (a) memcpy(p->data, a->data, a->len);
}

static void answer_set(Resp *p, Attr *a, u16 len, const u8 *data)
{
    p->code = a ? 0 : SlaveRespError;
    p->len = 0;
    if (a) {
        a->len = len < MAXDATA ? len : MAXDATA;
        memcpy(a->data, data, a->len);
    }
}

static u32 answer(Resp *p, u16 *len, u8 *data)
{
    *len = p->len;
    memcpy(data, p->data, p->len);
    return 0;
}

u32 I9124_GetAttributeW(u8 SlotNo, u8 DesMACID, u16 ClassID, u16 InstanceID, u8 AttributeID)
{
    DEV(SlotNo, DesMACID);
    SLAVE(DesMACID);
    answer_get(&d->get, find_attr(c, DesMACID, ClassID, InstanceID, AttributeID));
    return 0;
}

u32 I9124_GetAttribute(u8 SlotNo, u8 DesMACID, u8 ClassID, u8 InstanceID, u8 AttributeID)
{
    return I9124_GetAttributeW(SlotNo, DesMACID, ClassID, InstanceID, AttributeID);
}

u32 I9124_IsGetAttributeOK(u8 SlotNo, u8 DesMACID) { DEV(SlotNo, DesMACID); return d->get.code; }

u32 I9124_GetAttributeValue(u8 SlotNo, u8 DesMACID, u16 *DataLen, u8 *DATA)
{
    DEV(SlotNo, DesMACID);
    return answer(&d->get, DataLen, DATA);
}

u32 I9124_SetAttributeW(u8 SlotNo, u8 DesMACID, u16 ClassID, u16 InstanceID, u8 AttributeID, u16 DataLen, const u8 *DATA)
{
    DEV(SlotNo, DesMACID);
    SLAVE(DesMACID);
    answer_set(&d->set, find_attr(c, DesMACID, ClassID, InstanceID, AttributeID), DataLen, DATA);
    return 0;
}

u32 I9124_SetAttribute(u8 SlotNo, u8 DesMACID, u8 ClassID, u8 InstanceID, u8 AttributeID, u16 DataLen, const u8 *DATA)
{
    return I9124_SetAttributeW(SlotNo, DesMACID, ClassID, InstanceID, AttributeID, DataLen, DATA);
}

u32 I9124_IsSetAttributeOK(u8 SlotNo, u8 DesMACID) { DEV(SlotNo, DesMACID); return d->set.code; }

/* Get_Attribute_Single (0x0E) and Set_Attribute_Single (0x10): DATA[0] is the attribute. */
u32 I9124_SendExplicitMSG_W(u8 SlotNo, u8 DesMACID, u8 ServiceID, u16 ClassID, u16 InstanceID, u16 DataLen, const u8 *DATA)
{
    DEV(SlotNo, DesMACID);
    SLAVE(DesMACID);
    Attr *a = DataLen ? find_attr(c, DesMACID, ClassID, InstanceID, DATA[0]) : NULL;
    if (ServiceID == 0x0E) answer_get(&d->msg, a);
    else if (ServiceID == 0x10) answer_set(&d->msg, a, DataLen ? DataLen - 1 : 0, DATA + 1);
    else d->msg.code = SlaveRespError, d->msg.len = 0;
    return 0;
}

u32 I9124_SendExplicitMSG(u8 SlotNo, u8 DesMACID, u8 ServiceID, u8 ClassID, u8 InstanceID, u16 DataLen, const u8 *DATA)
{
    return I9124_SendExplicitMSG_W(SlotNo, DesMACID, ServiceID, ClassID, InstanceID, DataLen, DATA);
}

u32 I9124_IsExplicitMSGRespOK(u8 SlotNo, u8 DesMACID) { DEV(SlotNo, DesMACID); return d->msg.code; }

u32 I9124_GetExplicitMSGRespValue(u8 SlotNo, u8 DesMACID, u16 *DataLen, u8 *DATA)
{
    DEV(SlotNo, DesMACID);
    return answer(&d->msg, DataLen, DATA);
}

static int by_mac_type(const void *a, const void *b)
{
    const Slave *x = a, *y = b;
    return x->mac != y->mac ? x->mac - y->mac : x->type - y->type;
}

static u32 search(Card *c, u16 count, const u8 *list)
{
    c->nfound = 0;
    for (int i = 0; i < nslaves; i++)
        if (slaves[i].slot == c->slot && (!list || memchr(list, slaves[i].mac, count)))
            c->found[c->nfound++] = slaves[i];
    qsort(c->found, c->nfound, sizeof(Slave), by_mac_type);
    c->scanning = now() + 1.0;
    return 0;
}

u32 I9124_SearchAllDevices(u8 SlotNo) { CARD(SlotNo); return search(c, 0, NULL); }
u32 I9124_SearchSpecificDevice(u8 SlotNo, u16 ListCount, const u8 *DesMACIDList) { CARD(SlotNo); return search(c, ListCount, DesMACIDList); }
u32 I9124_IsSearchOK(u8 SlotNo) { CARD(SlotNo); return now() < c->scanning ? NowScanning : 0; }

u32 I9124_GetSearchedDevices(u8 SlotNo, u16 *TotalDevices, u8 *DesMACID, u8 *Type, u16 *DeviceInputLen, u16 *DeviceOutputLen)
{
    CARD(SlotNo);
    if (now() < c->scanning) return NowScanning;
    *TotalDevices = c->nfound;
    for (int i = 0; i < c->nfound; i++) {
        DesMACID[i] = c->found[i].mac;
        Type[i] = c->found[i].type;
        DeviceInputLen[i] = c->found[i].in;
        DeviceOutputLen[i] = c->found[i].out;
    }
    return 0;
}

/* Writes a device's scan-list entries from index k: its explicit entry, then its connections. */
static int list_dev(Card *c, u8 mac, int k, u8 *macs, u8 *types, u16 *in, u16 *out, u16 *epr)
{
    Dev *d = &c->dev[mac];
    for (int t = 0; t <= 5; t++) {
        if (t && !d->con[t].on) continue;
        if (macs) macs[k] = mac;
        types[k] = t;
        in[k] = d->con[t].in;
        out[k] = d->con[t].out;
        epr[k++] = t ? d->con[t].epr : d->epr;
    }
    return k;
}

u32 I9124_GetScanList(u8 SlotNo, u16 *TotalDevices, u8 *DesMACIDList, u8 *ConnectionTypeList, u16 *InputDataLenList, u16 *OutputDataLenList, u16 *EPR_List)
{
    CARD(SlotNo);
    int k = 0;
    for (int m = 0; m < 64; m++)
        if (c->dev[m].added) k = list_dev(c, m, k, DesMACIDList, ConnectionTypeList, InputDataLenList, OutputDataLenList, EPR_List);
    *TotalDevices = k;
    return 0;
}

u32 I9124_GetDeviceInfoFromScanList(u8 SlotNo, u8 DesMACID, u16 *ListCount, u8 *ConnectionTypeList, u16 *InputDataLenList, u16 *OutputDataLenList, u16 *EPRList)
{
    DEV(SlotNo, DesMACID);
    *ListCount = list_dev(c, DesMACID, 0, NULL, ConnectionTypeList, InputDataLenList, OutputDataLenList, EPRList);
    return 0;
}

u32 I9124_ImportEEPROM(u8 SlotNo, u16 ListCount, const u8 *DesMACIDList, const u8 *ConnectionTypeList, const u16 *InputDataLenList, const u16 *OutputDataLenList, const u16 *EPR_List)
{
    CARD(SlotNo);
    memset(c->dev, 0, sizeof c->dev);
    for (int i = 0; i < ListCount; i++) {
        u8 mac = DesMACIDList[i], type = ConnectionTypeList[i];
        if (mac > 63) return MACIDError;
        c->dev[mac].added = 1;
        if (!type) c->dev[mac].epr = EPR_List[i];
        else if ((r = add_con(&c->dev[mac], type, InputDataLenList[i], OutputDataLenList[i], EPR_List[i]))) return r;
    }
    return 0;
}

/* A slave's inputs are the first bytes of its outputs on that connection, zero-filled. */
static u32 read_con(u8 SlotNo, u8 DesMACID, u8 ConType, int input, u16 *IOLen, u8 *IODATA)
{
    CARD(SlotNo);
    Conn *k;
    if ((r = find_con(c, DesMACID, ConType, &k))) return r;
    *IOLen = input ? k->in : k->out;
    memcpy(IODATA, k->data, *IOLen);
    return 0;
}

u32 I9124_ReadInputData(u8 SlotNo, u8 DesMACID, u8 ConType, u16 *IOLen, u8 *IODATA)
{
    return read_con(SlotNo, DesMACID, ConType, 1, IOLen, IODATA);
}

u32 I9124_WriteOutputData(u8 SlotNo, u8 DesMACID, u8 ConType, u16 IOLen, const u8 *IODATA)
{
    CARD(SlotNo);
    Conn *k;
    if ((r = find_con(c, DesMACID, ConType, &k))) return r;
    if (!c->dev[DesMACID].running) return CommunicationPause;
    if (IOLen != k->out) return OutputDataLenError;
    memcpy(k->data, IODATA, IOLen);
    return 0;
}

u32 I9124_ReadbackOutputData(u8 SlotNo, u8 DesMACID, u8 ConType, u16 *IOLen, u8 *IODATA)
{
    return read_con(SlotNo, DesMACID, ConType, 0, IOLen, IODATA);
}

/* The input (or output) area: every connection's inputs (or outputs) end to end in scan-list
 * order. Copies len bytes from offset off into buf (or from buf with write) and returns the
 * area's size. */
static int walk(Card *c, int input, int off, int len, u8 *buf, int write)
{
    int pos = 0;
    for (int m = 0; m < 64; m++)
        for (int t = 1; t <= 5; t++) {
            Conn *k = &c->dev[m].con[t];
            if (!c->dev[m].added || !k->on) continue;
            for (int j = 0; j < (input ? k->in : k->out); j++, pos++)
                if (pos >= off && pos < off + len) {
                    if (write) k->data[j] = buf[pos - off];
                    else buf[pos - off] = k->data[j];
                }
        }
    return pos;
}

static u32 area(u8 SlotNo, int input, u16 off, u16 len, u8 *buf, int write)
{
    CARD(SlotNo);
    if (off + len > walk(c, input, 0, 0, NULL, 0)) return OutofRange;
    walk(c, input, off, len, buf, write);
    return 0;
}

u32 I9124_ReadInputArea(u8 SlotNo, u16 Offset, u16 DataLen, u8 *DataArray) { return area(SlotNo, 1, Offset, DataLen, DataArray, 0); }
u32 I9124_WriteOutputArea(u8 SlotNo, u16 Offset, u16 DataLen, u8 *DataArray) { return area(SlotNo, 0, Offset, DataLen, DataArray, 1); }
u32 I9124_ReadbackOutputArea(u8 SlotNo, u16 Offset, u16 DataLen, u8 *DataArray) { return area(SlotNo, 0, Offset, DataLen, DataArray, 0); }
