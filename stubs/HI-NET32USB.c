/*
 * Stand-in for the adapter library HI-NET32USB.dll: no adapter is attached here, so each channel
 * is a BSC line looped back to itself. What bscsend queues is what hrecv then gives, block by
 * block, followed by one EOT. Only the functions that FrmMain calls are here.
 * Built into libHI-NET32USB.so, which Mono loads for "HI-NET32USB.dll".
 */
#include <string.h>

#define CHANNELS 4
#define BLOCKS 8
#define BLOCK_SIZE 1024

#define ETB_BIT 0x2000
#define EOT_BIT 0x4000
#define ERR_BIT 0x8000
#define ERR_OVERFLOW 2
#define ERR_ALREADY_OPEN 5
#define ERR_NOT_OPEN 6

struct block {
    short length;
    short em;
    unsigned char data[BLOCK_SIZE];
};

struct channel {
    int open;
    int eot_due;
    int first, count;
    struct block queue[BLOCKS];
};

static struct channel channels[CHANNELS];

static struct channel *find_channel(short CH)
{
    return CH < 0 || CH >= CHANNELS ? NULL : &channels[CH];
}

static struct channel *open_channel(short CH)
{
    struct channel *ch = find_channel(CH);

    return ch && ch->open ? ch : NULL;
}

short initial(short CH)
{
    struct channel *ch = find_channel(CH);

    if (!ch)
        return ERR_NOT_OPEN;
    memset(ch, 0, sizeof *ch);
    return 0;
}

short bscopen(short CH, char **ID1, char **ID2, short MODE, short PROT, short BPS)
{
    struct channel *ch = find_channel(CH);

    if (!ch)
        return ERR_NOT_OPEN;
    if (ch->open)
        return ERR_ALREADY_OPEN;
    ch->open = 1;
    return 0;
}

/* Closing drops what is queued: the channel starts fresh, as after initial. */
short chclose(short CH)
{
    return open_channel(CH) ? initial(CH) : ERR_NOT_OPEN;
}

short bscsend(short CH, unsigned char *DAT, short LENG, short Em)
{
    struct channel *ch = open_channel(CH);
    struct block *b;

    if (!ch)
        return ERR_NOT_OPEN;
    if (ch->count == BLOCKS || LENG < 0 || LENG > BLOCK_SIZE)
        return ERR_OVERFLOW;
    b = &ch->queue[(ch->first + ch->count++) % BLOCKS];
    b->length = LENG;
    b->em = Em;
    memcpy(b->data, DAT, LENG);
    return 0;
}

/* The looped-back send is done at once. */
short sendck(short CH)
{
    return open_channel(CH) ? 0 : ERR_NOT_OPEN;
}

short hrecv(short CH, unsigned char *DAT)
{
    struct channel *ch = open_channel(CH);
    struct block *b;

    if (!ch)
        return (short)(ERR_BIT | ERR_NOT_OPEN);
    if (ch->count == 0) {
        if (!ch->eot_due)
            return 0;
        ch->eot_due = 0;
        return EOT_BIT;
    }
    b = &ch->queue[ch->first];
    ch->first = (ch->first + 1) % BLOCKS;
    ch->count--;
    ch->eot_due = 1;
    memcpy(DAT, b->data, b->length);
    return b->length | (b->em ? ETB_BIT : 0);
}
